/*
 * Game-over screen that fills in score, total, best and a coins counter starting at 0, then offers
 * to multiply the coins won this round. The multiply button multiplies CurrentGameCoins by
 * currentMultiplier, disables every button, and calls Flash with AllowInput so input comes back
 * once the coin count finishes. Flash starts a fast screen flash and restarts the counting
 * coroutine, first stopping any earlier run and its loop sound. Hiding stops both the coroutine
 * and the loop sound.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DarkTonic.MasterAudio;

public class GameOverMenuUIController : MenuUIController {

    public Text scoreText;
    public Text totalScoreText;
    public Text bestText;
    public Text coinsWonText;
    public FloatingTextScript animatedText;

    private GameStateInfo gameStateInfo;

    public Button doubleCoinsButton;
    public GameObject doubleCoinsRays;
    public GameObject doubleCoinsMultiplier;
    public Button[] buttons;

    private PlaySoundResult soundLoop;

    private Coroutine coinsCoroutine;

    /// <summary>
    /// Factor applied by the multiply button; 3 turns 40 coins into 120.
    /// </summary>
    private int currentMultiplier = 3;

    public override void OnGameStateInit(GameStateType type)
    {
        base.OnGameStateInit(type);
        gameStateInfo = GameStateManager.Instance.GetGameInfo();
    }

    public override void OnGameStatePlay(GameStateType type)
    {
        base.OnGameStatePlay(type);

        Show(true);
    }

    public override void OnGameStateStop(GameStateType type)
    {
        base.OnGameStateStop(type);
        Hide(true);
        animatedText.StopAnimation();
    }
    
    public override void Show(bool animate = true)
    {
        base.Show(animate);

        scoreText.text = gameStateInfo.Score.ToString();
        totalScoreText.text = gameStateInfo.TotalScore.ToString();
        bestText.text = gameStateInfo.Highscore.ToString();
        coinsWonText.text = 0.ToString();

        SetInputEnabled(true);

        doubleCoinsButton.gameObject.SetActive(true);
        doubleCoinsRays.SetActive(true);
        doubleCoinsMultiplier.SetActive(true);
        
        // Reports the coins of this round before any multiplying.
        AnalyticsManager.CoinsGained(gameStateInfo.CurrentGameCoins, GameResourceItemType.Ingame, GameResourceItemId.Ingame);

        // The multiply offer is hidden when no coins were won.
        SetDoubleCoinsEnabled(gameStateInfo.CurrentGameCoins > 0);

        AnalyticsManager.ScreenVisited(GameScreen.GameOver);
        AnalyticsManager.VideoAdOffer(GameScreen.GameOver);
    }

    private void SetInputEnabled(bool enabled){
        for(int i=0 ; i < buttons.Length; i++){
            var button = buttons[i];
            button.interactable = enabled;
        }
    }

    private void AllowInput()
    {
        SetInputEnabled(true);
    }

    public void OnSkipButtonClick()
    {
        SetInputEnabled(false);
        
        GameStateManager.Instance.QuitGame();
        AudioController.Instance.PlayMenuButtonPress();
    }

    public void OnDoubleCoinsButtonClick()
    {
        SetInputEnabled(false);
        AudioController.Instance.PlayMenuButtonPress();
        MasterAudio.PlaySound("gameover_score_hit_positive_sound");

        int addedCoins = gameStateInfo.CurrentGameCoins;

		// addedCoins keeps the old amount, so the analytics call below reports only the gain, 80
		// when 40 coins are tripled.
		gameStateInfo.CurrentGameCoins *= currentMultiplier;
        
		//analytics
        AnalyticsManager.CoinsGained(gameStateInfo.CurrentGameCoins - addedCoins, GameResourceItemType.Ingame, GameResourceItemId.MultiplyIngameCoins);

        Flash(AllowInput);
        SetDoubleCoinsEnabled(false);
        
        AnalyticsManager.VideoAdClick(GameScreen.GameOver);
    }

    private void SetDoubleCoinsEnabled(bool enabled){
        doubleCoinsButton.gameObject.SetActive(enabled);
        doubleCoinsRays.SetActive(enabled);
        doubleCoinsMultiplier.SetActive(enabled);
    }

    public override void OnHideAnimationCompleted()
    {
        base.OnHideAnimationCompleted();
        
        if(soundLoop != null && soundLoop.ActingVariation != null)
        {
            soundLoop.ActingVariation.Stop(true);
            soundLoop = null;
        }

        if(coinsCoroutine != null)
        {
            StopCoroutine(coinsCoroutine);
            coinsCoroutine = null;
        }
    }
    public void Flash()
    {
        Flash(null);
    }

    public void Flash(System.Action callback)
    {
        FlashUIController.Instance.FlashFast();
        animatedText.PlayAnimation();
        StopCoinsCoroutine();
        // The callback runs only at the end of the coroutine, so with zero coins it is not called;
        // the multiply button is shown only when coins are above zero.
        if(gameStateInfo.CurrentGameCoins > 0)
        {
            coinsCoroutine = StartCoroutine(AnimateCoinsWon(callback));
        }

    }

    private void StopCoinsCoroutine()
    {
        if(coinsCoroutine != null)
        {
            StopCoroutine(coinsCoroutine);
        }
        coinsCoroutine = null;
        if(soundLoop != null && soundLoop.ActingVariation != null)
        {
            soundLoop.ActingVariation.Stop(true);
            soundLoop = null;
        }
    }
    
    private IEnumerator AnimateCoinsWon(System.Action callback)
    {
        yield return new WaitForSeconds(0.75f);

        int from = 0;
        int to = gameStateInfo.CurrentGameCoins;
        float time = 1.25f;

        // Step per 0.035-second tick so the count lasts about 1.25 seconds: for 50 coins,
        // ceil(0.035 * 50 / 1.25) = ceil(1.4) = 2.
        int increment = Mathf.CeilToInt(0.035f * to / time);
        soundLoop = null;
        if(from < to)
        {
            soundLoop = MasterAudio.PlaySound("menu_coins_number_loop_sound");
        }
        // With a step of 2 and 50 coins the text shows 1, 3, ..., 49; the exact total is written
        // after the loop.
        for(int i=from+1 ; i <= to ; i+=increment)
        {
            if(i > to){
                break;
                
            }
            coinsWonText.text = i.ToString();
            yield return new WaitForSeconds(0.035f);
        }
        
        // The completion sound plays only when the loop sound was started, which needs at least
        // one coin.
        if(soundLoop != null && soundLoop.ActingVariation != null)
        {
            soundLoop.ActingVariation.Stop(true);
            soundLoop = null;
            MasterAudio.PlaySound("menu_coins_number_completed_sound");
        }
        coinsWonText.text = to.ToString();

        if(callback != null)
        {
            callback();
        }
    }

    void Update(){
        // Pressing the 0 key runs Show again.
        if(Input.GetKeyDown(KeyCode.Alpha0)){
            Show(true);
        }
    }
}
