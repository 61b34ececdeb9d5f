/*
 * Runs a prize roulette screen: the spin button starts a highlight that hops randomly between
 * prize panels. The highlight first speeds up, then holds at top speed for a set number of hops,
 * then slows until it lands on a prize chosen before the animation starts. Game-state callbacks
 * show and hide the screen and reset the panels, and Update drives each hop from the state fields
 * below. OnSpinCompleted then pays out coins, switches to the skins menu to unlock a skin, or
 * offers the spin again. Once no further spin is allowed, a coins result makes the screen quit to
 * the skins menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class GiftScreenUIController : MenuUIController {

	public Text coinsNumber;
	private GameStateInfo gameInfo;

	public RoulettePrizeScript[] prizePanels;
	public Button spinButton;
	public Button tryAgainButton;
	public Button duplicateButton;
	public Button quitButton;
	/// <summary>
	/// The hop delay eases from initialMaxDelay down to minDelay over incrementTime, and back up
	/// from minDelay to finalMaxDelay over decrementTime.
	/// </summary>
	public float incrementTime = 2f;
	public float decrementTime = 2f;
    /// <summary>
    /// This is the number of hops made at minimum delay before slowing begins; it is compared with
    /// the float currentMovements.
    /// </summary>
    public float maxMovements = 30f;
	public float initialMaxDelay = 0.2f;
    public float finalMaxDelay = 0.2f;
	public float minDelay = 0.05f;
	public LeanTweenType delayDecrementEase = LeanTweenType.linear;
    public LeanTweenType delayIncrementEase = LeanTweenType.linear;

	/// <summary>
	/// running is true while the highlight moves, increasingVelocity marks the speed-up, and
	/// runningCompleted means the hop just made was the final one.
	/// </summary>
	private bool running = false;
	private bool runningCompleted = false;
	private bool increasingVelocity = false;
    /// <summary>
    /// currentTime feeds the easing and restarts at each phase, delay is the gap chosen for the
    /// next hop, and currentDelay counts that gap down each frame.
    /// </summary>
    private float currentTime = 0f;
	private float delay = 0f;
    private float currentMovements = 0f;
	private float currentDelay = 0f;

    public Animator lightsAnimator;
    public SkinMenuUIController skinsMenu;
    public GameObject worldBackground;
    public ParticleSystem onSpinButtonParticles;

    public CoinsPopupController coinsPopup;

	/// <summary>
	/// These are the index of the highlighted panel and of the panel the spin must end on; -1 means
	/// none.
	/// </summary>
	private int currentPrize = -1;
	private int finalPrize = -1;
    /// <summary>
    /// Spin sets this when GameStateManager allows no more spins, so a coins result quits the
    /// screen.
    /// </summary>
    private bool completed = false;
    private bool hasSkinsToUnlock = false;
    /// <summary>
    /// This is the coin total last written to coinsNumber; AnimateCoinsWon counts up from it.
    /// </summary>
    private int currentCoinsCount = -1;

    public override void OnGameStateInit(GameStateType type) {
        base.OnGameStateInit(type);
        gameInfo = GameStateManager.Instance.GetGameInfo();
        worldBackground.SetActive(false);
    }

    public override void OnGameStatePlay(GameStateType type) {
        base.OnGameStatePlay(type);
        worldBackground.SetActive(true);
        completed = false;
        PlayerController.Instance.DestroyPlayer();
        onSpinButtonParticles.Stop();
        UpdateCoins();
        ShowSpinButton();
        Show(true);
        ResetPanels();
        AnalyticsManager.ScreenVisited(GameScreen.Roulette);
    }

    /// <summary>
    /// Turns panel animations off, restarts the lights at the start of Default, and gives every
    /// panel the shared lights animator before resetting it.
    /// </summary>
    private void ResetPanels() {
        SetPanelsPlayAnimation(false);
        lightsAnimator.Play("Default",-1,0);
        for(int i = 0; i < prizePanels.Length; i++){
            RoulettePrizeScript panel = prizePanels[i];
            panel.lightsAnimator = lightsAnimator;
            panel.Reset();
        }
    }

    private void SetPanelsPlayAnimation(bool playAnimation) {
        for(int i = 0; i < prizePanels.Length; i++){
            RoulettePrizeScript panel = prizePanels[i];
            panel.playAnimation = playAnimation;
        }
    }

    public override void OnGameStateStop(GameStateType type) {
        base.OnGameStateStop(type);
        Hide(true);
        worldBackground.SetActive(false);
    }

    private void HideSpinButton() {
        animator.Play("HideSpin");
    }

    private void ShowSpinButton() {
        animator.Play("ShowSpin");
        AnalyticsManager.VideoAdOffer(GameScreen.Roulette);
    }

    public void OnShowSpinCompleted() {
        TryShowTutorial();
    }

    public void OnSpinButtonClick() {
        HideTutorial();
        AudioController.Instance.PlayMenuButtonPress();
        onSpinButtonParticles.Play(true);
        HideSpinButton();
        // Spin runs 0.2 seconds later; the controller is passed as the completion parameter and
        // cast back inside the callback.
        LeanTween.delayedCall(gameObject, 0.2f, obj => { 
            GiftScreenUIController view = (GiftScreenUIController)obj;
            view.Spin();
        }).setOnCompleteParam(this);
        AnalyticsManager.RouletteSpin();
        AnalyticsManager.VideoAdClick(GameScreen.Roulette);
    }

    private void HideTutorial() {
        // This acts only while the roulette tutorial is showing, and marks it done so
        // TryShowTutorial won't show it again.
        if(TutorialController.Instance.IsRouletteSpinActive){
            TutorialController.Instance.DeactivateTutorial();
            TutorialController.Instance.IsRouletteSpinCompleted = true;
        }
    }

    private void TryShowTutorial() {
        if(!TutorialController.Instance.IsRouletteSpinCompleted){
            TutorialController.Instance.ActivateRouletteSpinTutorial();
        }
    }

    private void UnlockRandomSkin() {
        // The skins menu reads this flag to unlock a random skin when it opens.
        skinsMenu.unlockRandomSkin = true;
        FlashUIController.Instance.Flash();
        GameStateManager.Instance.ChangeStateToWithoutTransition(GameStateType.SKINS_MENU);
    }

	/// <summary>
	/// Each frame subtracts the game's delta time from currentDelay, and at zero makes one hop and
	/// picks the next delay. currentTime grows by one frame's delta per hop, not by elapsed time,
	/// so the easing phases last a number of hops rather than seconds.
	/// </summary>
	void Update() {
		if(running){
			currentDelay -= TimeController.Instance.DeltaTime;
			if(currentDelay <= 0f){
                // The previous hop was the final one, so the highlighted panel is the prize.
                if(runningCompleted) {
					running = false;
					prizePanels[currentPrize].Win();
					OnSpinCompleted();
				} else {
                    if(increasingVelocity) {
                        currentTime += TimeController.Instance.DeltaTime;
                        float t = currentTime / incrementTime;
                        t = Mathf.Min(t, 1f);
                        delay = Utils.EaseValue(initialMaxDelay, minDelay, t, delayDecrementEase);
                        delay = Mathf.Max(delay, minDelay);
                        // The tolerance ends the speed-up once the eased value reaches minDelay,
                        // even if the float doesn't hit it exactly.
                        if(delay <= minDelay + 0.0001f){
                            increasingVelocity = false;
                        }
                    } else {
                        if(currentMovements >= maxMovements) {
                            currentTime += TimeController.Instance.DeltaTime;
                            float t = currentTime / decrementTime;
                            t = Mathf.Min(t, 1f);
                            delay = Utils.EaseValue(minDelay, finalMaxDelay, t, delayIncrementEase);
                            delay = Mathf.Min(delay, finalMaxDelay);
                            // With the default finalMaxDelay of 0.2, panel animations only switch
                            // on at the last step of the slow-down.
                            if(delay >= 0.2f){
                                SetPanelsPlayAnimation(true);
                            }
                            // Reaching finalMaxDelay marks this hop as final, so SelectNextPanel
                            // is told to land on finalPrize.
                            if(delay >= finalMaxDelay - 0.0001f){
                                runningCompleted = true;
                            }
                        } else {
                            // Each hop at minimum delay counts toward maxMovements; the last one
                            // resets currentTime so the slow-down eases from zero.
                            currentMovements++;
                            if(currentMovements >= maxMovements) {
                                currentTime = 0f;
                            }
                        }
                    }
                    if(running){
                        currentDelay = delay;
                    	// SelectNextPanel may clear runningCompleted again if the final hop would
                    	// not move the highlight.
                    	SelectNextPanel(runningCompleted);
                    }
				}
			}
		}
	}

	/// <summary>
	/// Chooses finalPrize at random, except on the first roulette ever, where the first coins panel
	/// worth 200 to 300 wins. A skin prize moves to the next panel if no skin can be unlocked or
	/// the roll exceeds the unlock probability; with probability 0.3, a roll of 0.5 moves it.
	/// </summary>
	private void Spin() {
		currentPrize = UnityEngine.Random.Range(0, 8);
        hasSkinsToUnlock = SkinsManager.Instance.CanUnlockSkinRandom();
		finalPrize = UnityEngine.Random.Range(0, prizePanels.Length);
        if(GameStatePrefs.TotalRoulettes <= 0){
            int coinsToReach = Constants.UNLOCK_SKIN_RANDOM_COST - gameInfo.TotalCoins;
            for(int i = 0; i < prizePanels.Length; i++){
                RoulettePrizeScript panel = prizePanels[i];
                if(panel.prize.type == RoulettePrizeType.COINS && panel.prize.amount >= 200 && panel.prize.amount <= 300) {
                    finalPrize = i;
                    break;
                }
            }
        }
        bool finalPrizeIsSkin = prizePanels[finalPrize].prize.type == RoulettePrizeType.SKIN;
        if(finalPrizeIsSkin) {
            if(!hasSkinsToUnlock || UnityEngine.Random.value > SkinsManager.Instance.UnlockSkinRandomProbability()) {
                // The modulo wraps the last panel around to index 0.
                finalPrize = (finalPrize + 1) % prizePanels.Length;
            }
        }
        ResetPanels();
        lightsAnimator.Play("ActiveLoop",-1,0);
		// With delay and currentDelay at zero, the first Update while running hops at once,
		// starting in the speed-up phase.
		currentMovements = 0;
        increasingVelocity = true;
		delay = 0f;
		currentDelay = 0f;
		currentTime = 0f;
		running = true;
        runningCompleted = false;
		SelectNextPanel();
        // The spin is recorded first, so CanSpinRoulette reports whether another spin remains
        // after this one.
        GameStateManager.Instance.SpinRoulette();
        GameStatePrefs.TotalRoulettes++;
        if(!GameStateManager.Instance.CanSpinRoulette()) {
            completed = true;
        }
	}

	/// <summary>
	/// Moves the highlight to a different random panel, or to finalPrize on a final hop. If
	/// finalPrize is already highlighted, it steps one panel on and clears runningCompleted. For
	/// example, with prev 3 and finalPrize 3, the highlight goes to 4, Update marks the next hop
	/// final again, and that hop lands on 3.
	/// </summary>
	private void SelectNextPanel(bool isFinal = false) {
		if(currentPrize >= 0){
			prizePanels[currentPrize].SetSelected(false);
		}
		int prev = currentPrize;
		currentPrize = UnityEngine.Random.Range(0, prizePanels.Length);
		if(prev == currentPrize){
			currentPrize = (currentPrize + 1) % prizePanels.Length;
		}
        if(isFinal && finalPrize != currentPrize){
            currentPrize = finalPrize;
        }
        if(currentPrize == prev){
            currentPrize = (currentPrize + 1) % prizePanels.Length;
            if(isFinal) {
                runningCompleted = false;
            }
        }
		prizePanels[currentPrize].SetSelected(true);
	}

    /// <summary>
    /// Passes the highlighted panel's amount to the coins popup, with AnimateCoinsWon as the
    /// callback.
    /// </summary>
    private void GiveCoins() {
        RoulettePrize prize = prizePanels[currentPrize].prize;
        coinsPopup.GiveCoins(prize.amount, GameResourceItemId.Roulette, AnimateCoinsWon, false, true, false);
    }

    private void AnimateCoinsWon() {
        // When the total has grown, the label counts up from the shown value and ends with
        // UpdateCoins; otherwise it simply refreshes.
        if(currentCoinsCount < gameInfo.TotalCoins){
            StartCoroutine(Utils.AnimateCoinsWonCoroutine(currentCoinsCount, gameInfo.TotalCoins, UpdateCoinsWithVal, UpdateCoins));
        } else {
            UpdateCoins();
        }        
    }

    private void UpdateCoins() {
        currentCoinsCount = gameInfo.TotalCoins;
        UpdateCoinsWithVal(currentCoinsCount);
    }

    private void UpdateCoinsWithVal(int val) {
        this.coinsNumber.text = val.ToString();
    }

	/// <summary>
	/// Coins pay out and bring the spin button back after 2.25 seconds, or quit after 4 seconds
	/// when completed. A skin plays the win sound and opens the skins menu after 1.5 seconds.
	/// Try-again shows the button at once, even when completed.
	/// </summary>
	private void OnSpinCompleted() {
        RoulettePrize prize = prizePanels[currentPrize].prize;
        bool showButton = false;
        if(prize.type == RoulettePrizeType.COINS){
            GiveCoins();
            if(!completed){
                LeanTween.delayedCall(gameObject, 2.25f, ShowSpinButton);
            }
        } else if (prize.type == RoulettePrizeType.SKIN) {
            MasterAudio.PlaySound("menu_roulette_panel_win_sound");
            LeanTween.delayedCall(gameObject, 1.5f, UnlockRandomSkin);
            showButton = true;
        } else if (prize.type == RoulettePrizeType.TRY_AGAIN){
            showButton = true;
            ShowSpinButton();
        }
        if(!showButton && completed){
            Quit(4f);
        }
	}

    /// <summary>
    /// Waits the given seconds, then calls the parameterless Quit using the same
    /// completion-parameter pattern as the spin delay.
    /// </summary>
    private void Quit(float delay) {
        LeanTween.delayedCall(gameObject, delay, obj => { 
            GiftScreenUIController view = (GiftScreenUIController)obj;
            view.Quit();
        }).setOnCompleteParam(this);
    }

    /// <summary>
    /// Clears the tutorial, hides the spin button and stops its particles before changing to the
    /// skins menu.
    /// </summary>
    private void Quit() {
        HideTutorial();
        HideSpinButton();
        onSpinButtonParticles.Stop();
        GameStateManager.Instance.ChangeStateTo(GameStateType.SKINS_MENU, false);
    }

    public void OnQuitButonClick() {
        AudioController.Instance.PlayMenuButtonPress();
        Quit();
    }
}
