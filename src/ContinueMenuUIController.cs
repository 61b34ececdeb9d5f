/*
 * Shows the continue screen when its game state starts playing, runs a countdown bar from full to
 * empty, and loops a fanfare until the player decides. The continue and quit buttons stop the
 * countdown tween first; if the tween finishes with the bar empty, the game quits by itself. Each
 * of these three exits ends in OnQuit, which stops the fanfare. Showing also brings up the
 * continue HUD and updates highscores, and hiding takes that HUD down again.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class ContinueMenuUIController : MenuUIController {

    public Image continueBar;
    public FloatingTextScript continueText;
    private PlaySoundResult fanfareSoundResult;

    private bool hudVisible;

    public override void OnGameStateInit(GameStateType type)
    {
        base.OnGameStateInit(type);

    }

    public override void OnGameStatePlay(GameStateType type)
    {
        base.OnGameStatePlay(type);

        Show(true);

		AnalyticsManager.ScreenVisited(GameScreen.Continue);
		AnalyticsManager.VideoAdOffer(GameScreen.Continue);
    }

    public override void OnGameStateStop(GameStateType type)
    {
        base.OnGameStateStop(type);

        Hide(true);

	
    }

    public override void Show(bool animate = true)
    {
        base.Show(animate);

        HudUIController.Instance.ShowContinueHud();
        hudVisible = true;

        GameStateManager.Instance.UpdateHighscores();
        AnimateContinueBar(1f, 0f, Constants.TIME_TO_CONTINUE);

        continueText.PlayAnimation();

        // Stops a fanfare left over from an earlier show so two loops never play at once.
        if(fanfareSoundResult != null)
        {
            fanfareSoundResult.ActingVariation.Stop();
        }
        fanfareSoundResult = MasterAudio.PlaySound("fanfare_continue_loop");
    }

    public override void Hide(bool animate = true)
    {
        base.Hide(animate);
        continueText.StopAnimation();
        // The flag makes sure the HUD is hidden only when this menu was the one that showed it.
        if(hudVisible)
        {
            HudUIController.Instance.Hide(false);
        }
        hudVisible = false;
    }


    private void AnimateContinueBar(float fromValue, float toValue, float time)
    {
        continueBar.fillAmount = fromValue;
        // iTween calls OnUpdateContinueBar every frame and OnCompleteContinueBar at the end by
        // method name, so renaming those methods would stop the callbacks.
        iTween.ValueTo(gameObject, iTween.Hash("from", fromValue, "to", toValue, "time", time, "easetype", iTween.EaseType.linear, "delay", 0,
                                                    "onupdate", "OnUpdateContinueBar", "onupdatetarget", this.gameObject,
                                                    "oncomplete", "OnCompleteContinueBar", "oncompletetarget", this.gameObject)
                       );
    }

    private void OnUpdateContinueBar(float value)
    {
        continueBar.fillAmount = value;
    }

    private void OnCompleteContinueBar()
    {
        // The quit happens only when the bar really reached zero.
        if(continueBar.fillAmount <= 0f)
        {
            GameStateManager.Instance.QuitGame();
            OnQuit();
		}
    }

    public void OnContinueButtonClick(){

        // Stopping the tween first keeps OnCompleteContinueBar from quitting the game after the
        // player chose to continue.
        iTween.Stop(this.gameObject);

        GameStateManager.Instance.ContinueGame();
        OnQuit();
		AnalyticsManager.VideoAdClick(GameScreen.Continue);
    }

    public void OnQuitButtonClick()
    {
        iTween.Stop(this.gameObject);
        GameStateManager.Instance.GameOver();
        OnQuit();
    }

    private void OnQuit(){
        if(fanfareSoundResult != null){
            fanfareSoundResult.ActingVariation.Stop();
            fanfareSoundResult = null;
        }
    }
}
