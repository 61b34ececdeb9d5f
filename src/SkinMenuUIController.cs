/*
 * Runs the skin-selection menu shown after each game. OnGameStateInit builds the slider and hooks
 * its events, and must run first because later steps read gameInfo. On play it records scores,
 * resets the stage, and opens either the tournament view or the menu. The menu flow runs: show
 * animation, then a pending gift or the bars, then the coin count-up, then any newly unlocked
 * skins, then the buttons. Flags such as menuStarted, showCompleted, buttonsVisible and the
 * gift-button fields carry state between these callbacks. Slider input is turned on only in
 * PlayShowUIAnimationInternal; transitions turn it off.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;
using DarkTonic.MasterAudio;

public class SkinMenuUIController : MenuUIController {

	/// <summary>
	/// Cached instance; the Instance getter fills it lazily.
	/// </summary>
	private static SkinMenuUIController _instance = null;

	public GameObject sliderContainer;
	public SliderCreatorController sliderCreatorController;

	public GameObject currentScorePanel;
	public Text currentScore;
	public Text currentBest;
	public Text currentCoins;
	private int currentCoinsCount;

	public NewCoinsBarMenuController coinsBarMenu;

	public SkinMenuRequirementsScript requirementsController;
	public Color defaultScoreTextColor;
	public Color greenScoreTextColor;

	public CoinsMultiplierMenuUIController doubleCoinsMenu;
	private bool doubleCoinsShown;

	private GameStateInfo gameInfo;

	public Image flashImage;
	public GameObject getAnimationBackground;
	public GameObject unlockRandomAnimationBackground;
	private bool showCompleted;
	[NonSerialized] public bool unlockRandomSkin;

	private List<Animator> barsAnimators = new List<Animator>();

	public GiftPanelScript giftPanel;
	public GiftPanelScript rouletteButton;
	
	public CoinsPopupController coinsPopup;
	public LoadingScreenUIController loadinScreen;

	public GameObject barsContainer;
	public Animator newSkinBarAnimator;
	public Animator coinsVideoBarAnimator;
	public Animator topButtonsBarAnimator;

	private bool coinsVideoAvailable;

	public TournamentUIController tournamentView;
    public TournamentButtonController tournamentButton;

	private bool animateSliderOnUnlockNew;

	public SkinButtonsScript skinButtonsPanel;

	public static SkinMenuUIController Instance
	{
		get
		{
			// Looks up the object tagged "SkinMenuUIController" on first use; if none exists this
			// returns null, and the search runs again on the next access.
			if (_instance == null)
			{
				var controllerObj = GameObject.FindGameObjectWithTag("SkinMenuUIController");
				if (controllerObj != null)
				{
					_instance = controllerObj.GetComponent<SkinMenuUIController>();
				}
			}
			return _instance;
		}
	}

	public override void OnGameStateInit(GameStateType type)
	{
		base.OnGameStateInit(type);

		coinsVideoAvailable = true;

        // The slider starts hidden with input off; OnGameStatePlay shows it and
        // PlayShowUIAnimationInternal enables input.
        sliderCreatorController.CreateSlider();
		sliderCreatorController.SliderCtrl.onChangeSelectedItemEvent += HandleChangeSelectedSkin;
		sliderCreatorController.SliderCtrl.EventOnTranceAnimationCompleted += OnTranceAnimationCompleted;
		sliderCreatorController.SliderCtrl.InputEnable = false;
		sliderCreatorController.Hide();

		TutorialController.Instance.EventShowTutorial += OnShowTutorial;
		TutorialController.Instance.EventHideTutorial += OnHideTutorial;

		// Fills the requirements and buttons panels for the initially selected skin before the
		// menu is ever shown.
		HandleChangeSelectedSkin(sliderCreatorController.SliderCtrl.GetSelectedItem());

		gameInfo = GameStateManager.Instance.GetGameInfo();
		
		coinsBarMenu.EventOnClosed += HandleCoinsBarMenuClosed;
		coinsBarMenu.Init();

		rouletteButton.SetEnabled(true);

		tournamentView.EventOnClose += HandleTournamentUIClosed;

		giftButtonShown = false;
    }

	/// <summary>
	/// Caches the total in currentCoinsCount, which AnimateCoinsWon uses as the start of its
	/// count-up.
	/// </summary>
	private void UpdateCoins()
	{
		currentCoinsCount = gameInfo.TotalCoins;
		UpdateCoins(currentCoinsCount);
	}

	private void UpdateCoins(int val)
	{
		currentCoins.text = val.ToString();
	}

	private void ShowDefault()
	{
        Show();
		// Marks the menu as fully shown; OnTranceAnimationCompleted reads this to choose between a
		// full ShowDefault and replaying "Show".
		showCompleted = true;
	}

	private bool SelectNewUnlockedSkin(bool animateSlider)
	{
		float animationTime = 0;
		return SelectNewUnlockedSkin(animateSlider, out animationTime);
	}

	/// <summary>
	/// Returns true when SkinsManager reports a newly unlocked skin and the slider is moved to it;
	/// animationTime then holds the slider's move time, which callers wait before the unlock
	/// animation. It stays 0 when there is none.
	/// </summary>
	private bool SelectNewUnlockedSkin(bool animateSlider, out float animationTime)
	{
		animationTime = 0.0F;
		bool result = false;
		Skin newSkin = SkinsManager.Instance.GetNewUnlockedSkin();
		if(newSkin != null)
		{
			sliderCreatorController.SliderCtrl.SelectItemByID(newSkin.GetID(), animateSlider, out animationTime);
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Shows without animation and hides the UI and bars, then unlocks a gift skin. showCompleted
	/// stays false, so the trance callback later runs ShowDefault.
	/// </summary>
	private void ShowUnlockRandomSkin()
	{
		Show(false);
		HideUI();
		UnlockRandomSkin(true);
	}

	public override void Show(bool animate = true)
	{
		base.Show(animate);
		canvasGroup.alpha = 1;
	}

	private void FadePlaylistToVolume(float volume, float time)
	{
		MasterAudio.FadePlaylistToVolume("PlaylistControllerGym", volume, time);
	}

	public override void OnGameStatePlay(GameStateType type)
    {
		base.OnGameStatePlay(type);

		FadePlaylistToVolume(1, 1);
		// Music is started only when not returning from the gift screen; otherwise only the volume
		// fade applies.
		if(GameStateManager.Instance.PreviousGameState != GameStateType.GIFT_SCREEN)
		{
			MasterAudio.StartPlaylist("PlaylistControllerGym", "GymMusic");
		}

		// restartPlaylist starts true and is set again by StartGame(float), so the playlist
		// restarts on the first play and after each game.
		if (this.restartPlaylist)
			MasterAudio.RestartPlaylist("PlaylistControllerGym");
		this.restartPlaylist = false;

		animateSliderOnUnlockNew = true;

		GameStateManager.Instance.UpdateHighscores();
		GameStateManager.Instance.GetTournamentManager().SaveLocalTournament();

		tournamentView.InitLeaderboards();
        tournamentButton.UpdateState();

		doubleCoinsShown = false;
		
		sliderCreatorController.SliderCtrl.InputEnable = false;
		
		// Labels are set before AnimateCoinsWon banks this game's coins, so currentCoinsCount
		// keeps the total from before those coins.
		currentScore.text = gameInfo.Score.ToString();
		currentBest.text = gameInfo.Highscore.ToString();
		UpdateCoins();

		FacebookManager.Instance.ReportScore(gameInfo.Highscore);
		SkinsManager.Instance.CheckUnlockedSkins(gameInfo);

		showCompleted = false;

		sliderCreatorController.Show();

		StageController.Instance.DestroyStage();
		CameraController.Instance.ResetPosition();
		// Zooms to 80% of the default camera size with no duration or delay.
		CameraController.Instance.ZoomAnimation((CameraController.Instance.DefaultCameraSize * 0.8F), 0, 0);

		// Stays false until StartMenu runs; OnShowAnimationCompleted ignores show callbacks until
		// then.
		menuStarted = false;

		// Pending tournament animations come first; the menu starts later through
		// HandleTournamentUIClosed and ShowMenuAfterMenuClosed.
		if(tournamentView.HasAnimationsToShow())
		{
			Show();
			ShowTournamentView();
		}
		else
		{
			StartMenu();
			UpdateBarsAnimators();
			AnalyticsManager.ScreenVisited(GameScreen.Store);
		}
	}

	private void StartMenu()
	{
		menuStarted = true;
		// unlockRandomSkin is a public flag set from outside, and it is used up here once.
		if(!unlockRandomSkin)
		{
			ShowDefault();
		}
		else
		{
			unlockRandomSkin = false;
			ShowUnlockRandomSkin();
		}
	}

	protected override void OnShow()
	{
		base.OnShow();
	}

	public override void Hide(bool animate = true)
	{
		base.Hide(animate);
		// Bars are hidden only on animated hides.
		if(animate)
		{
			HideBars();
		}
	}

	private void HideBars()
	{
		coinsBarMenu.HideUI();
		for (int i = 0, count = barsAnimators.Count; i < count; i++)
		{
			var barAnimator = barsAnimators[i];
			barAnimator.Play("Hide");
		}
		// The container is deactivated 0.2 seconds later so the "Hide" animations can play. The
		// menu is passed as a parameter rather than captured.
		LeanTween.delayedCall(gameObject, 0.2F, (obj) => { 
			var _menu = (SkinMenuUIController)obj;
			_menu.barsContainer.SetActive(false);
		}).setOnCompleteParam(this);
	}

	public override void OnShowAnimationCompleted()
	{
        // Ignores completion callbacks until StartMenu has set menuStarted.
        if(!menuStarted)
        {
            return;
        }
		
		giftPanel.Update();
		// A ready gift takes over. The bars appear only after the gift finishes, in
		// OnGiveGiftCompleted.
		if(giftPanel.IsReady)
		{
			OnGiftButtonClick();
		}
		else
		{
			ShowBars();
		}
	}
	
	private void ShowBars()
	{
        tournamentButton.UpdateState();
		StartCoroutine(ShowBarsCoroutine());
	}

	private void UpdateBarsAnimators()
	{
		barsAnimators.Clear();
	}

	/// <summary>
	/// Bars start 0.4 seconds apart, with no wait after the last one. With three bars they start at
	/// 0, 0.4 and 0.8 seconds, and the coin animation starts at 0.8 seconds.
	/// </summary>
	private IEnumerator ShowBarsCoroutine()
	{
		barsContainer.SetActive(true);

		// "Hidden" sets the top bar's hidden state at once, unlike the animated "Hide" used by
		// HideGiftButton.
		HiddenGiftButton();

		for (int i = 0, barsAnimatorsLength = barsAnimators.Count; i < barsAnimatorsLength; i++)
		{
			var barAnimator = barsAnimators[i];
			barAnimator.Play("Show", -1, 0);
			if (i == (barsAnimatorsLength - 1))
				continue;
			yield return new WaitForSeconds(0.4F);
		}

		AnimateCoinsWonAndShowUI();
	}

	private void ShowUI()
	{
		// Unlocks are checked again here because AnimateCoinsWon has just banked this game's
		// coins.
		SkinsManager.Instance.CheckUnlockedSkins(gameInfo);

		float animationTime = 0;
		bool selectUnlockSkin = SelectNewUnlockedSkin(animateSliderOnUnlockNew, out animationTime);
		if(selectUnlockSkin)
		{
			// Waits for the slider move before the unlock animation, whose events lead to
			// OnUnlockByScoreAnimationCompleted.
			LeanTween.delayedCall(gameObject, animationTime, PlayUnlockByScoreAnimation);
		}
		else
		{
			PlayShowUIAnimation();
		}
	}

	private void PlayShowUIAnimation()
	{
		PlayShowUIAnimationInternal();
	}

	/// <summary>
	/// The roulette button stays disabled until OnShowUIAnimationCompleted enables it again.
	/// </summary>
	private void PlayShowUIAnimationInternal()
	{
		buttonsVisible = true;
		sliderCreatorController.SliderCtrl.InputEnable = true;
		
		animator.Play("ShowUI", -1, 0);

		rouletteButton.SetEnabled(false);

		// Clearing and then calling ShowGiftButton restarts the gift button's hide timer.
		giftButtonShown = false;
		ShowGiftButton();
	}

	private void ShowGiftButton()
	{
		// giftButtonShown lets Update show the button again if the gift becomes ready after the
		// button has hidden itself.
		giftButtonVisible = true;
		giftButtonShown = true;
		giftButtonDelayToHide = giftButtonMaxDelayToHide;
		topButtonsBarAnimator.Play("Show", -1, 0);
	}

	private void HideGiftButton()
	{
		giftButtonVisible = false;
		topButtonsBarAnimator.Play("Hide", -1, 0);
	}

	private void HiddenGiftButton()
	{
		giftButtonVisible = false;
		topButtonsBarAnimator.Play("Hidden", -1, 0);
	}

	/// <summary>
	/// Calls the base completion handler directly, skipping this class's override, which would
	/// restart the gift and bars flow.
	/// </summary>
	public void OnShowUIAnimationCompleted()
	{
		base.OnShowAnimationCompleted();
		rouletteButton.SetEnabled(true);
		CheckTutorials();
	}

	public void CheckTutorials()
	{
		if(IsRouletteTutorialReady())
		{
			TutorialController.Instance.ActivateRouletteButtonTutorial();
		}
	}

	private void OnShowTutorial()
	{
		sliderCreatorController.SliderCtrl.TutorialEnable = true;
	}

	private void OnHideTutorial()
	{
		sliderCreatorController.SliderCtrl.TutorialEnable = false;
	}

	/// <summary>
	/// The roulette tutorial needs a ready roulette button, an unfinished roulette tutorial, and at
	/// least two player deaths.
	/// </summary>
	private bool IsRouletteTutorialReady()
	{
		return rouletteButton.IsReady 
				&& !TutorialController.Instance.IsRouletteButtonCompleted
				&& GameStateManager.Instance.PlayerDeaths >= 2;
	}

	protected override void OnHide()
	{
		base.OnHide();
	}

	public override void OnGameStateStop(GameStateType type)
    {
		base.OnGameStateStop(type);
		sliderCreatorController.SliderCtrl.InputEnable = false;
		sliderCreatorController.Hide();
		Hide();
		CameraController.Instance.ResetZoom();
	}

	public void OnSelectSkinButtonClick()
	{
		// Buttons are hidden before the selection is checked, so with no selected item they stay
		// hidden and no game starts.
		HideButtons();

		IItemToBuy currentSkin = sliderCreatorController.SliderCtrl.GetSelectedItem();
		if(currentSkin != null)
		{
			SkinsManager.Instance.ChangeSkin((Skin)currentSkin);
			StartCoroutine(StartGame(0.15F));
		}
	}

	public void OnFacebookConnectClick()
	{
		StartCoroutine(FacebookLoginCoroutine());
	}

	/// <summary>
	/// Waits for Facebook initialization and reports completion only if the login succeeded. The
	/// bars are shown again either way, which runs the coin animation and ShowUI again.
	/// </summary>
	private IEnumerator FacebookLoginCoroutine()
	{
		HideButtons();
		loadinScreen.Show();

		AnalyticsManager.FacebookConnectClick(GameScreen.Store);
		yield return StartCoroutine(FacebookManager.Instance.InitializationCoroutine());
		yield return new WaitForSeconds(0.1F);
		if(FacebookManager.Instance.IsLoggedIn())
		{
			AnalyticsManager.FacebookConnectCompleted(GameScreen.Store);
		}

		loadinScreen.Hide();
		
		animateSliderOnUnlockNew = true;
		ShowBars();
	}

	public void OnBuyButtonClick()
	{
		GetSkin();
	}

	public void OnGetButtonClick()
	{
		// Only a locked skin goes through GetSkin.
		if(!sliderCreatorController.SliderCtrl.GetSelectedItem().IsLocked())
		{
			return;
		}
		
		GetSkin();
	}

	private void GetSkin()
	{
		// The trance background is set before the slider animation. The skin is unlocked right
		// away while the animation plays, and OnTranceAnimationCompleted restores the menu
		// afterward.
		MenusUIManager.Instance.tranceBackground = getAnimationBackground;
		sliderCreatorController.SliderCtrl.InputEnable = false;
		sliderCreatorController.SliderCtrl.PlayGetAnimation();
		OnGetAnimation();
	}

	private void OnGetAnimation()
	{
		HideUI();
		Skin currentSkin = sliderCreatorController.SliderCtrl.GetSelectedItem() as Skin;
		SkinsManager.Instance.UnlockSkin(currentSkin);
		sliderCreatorController.SliderCtrl.Refresh();
		HandleChangeSelectedSkin(currentSkin);
	}

	private void OnUnlockRandomAnimation()
	{
		Skin currentSkin = sliderCreatorController.SliderCtrl.GetSelectedItem() as Skin;
		sliderCreatorController.SliderCtrl.Refresh();
		HandleChangeSelectedSkin(currentSkin);
	}

	private void HideUI()
	{
		animator.Play("HideUI", -1, 1);
		HideBars();
	}

	private void OnTranceAnimationCompleted()
	{
		// On the random-unlock path the menu was never fully shown, so visible is cleared to force
		// a full Show through ShowDefault.
		if(!showCompleted)
		{
			visible = false;
			ShowDefault();
		}
		else
		{
			animator.Play("Show", -1, 0);
		}
		UpdateCoins();
		// The coins bar is refreshed and brought to the front only while it is active.
		if(coinsBarMenu.IsActive())
		{
			coinsBarMenu.UpdateCoins();
			coinsBarMenu.ShowOnTop();
		}
		FadePlaylistToVolume(1, 1);
	}

	private void HandleSelectSkinButtonClick(IItemToBuy item)
	{
		SkinsManager.Instance.ChangeSkin((Skin)item);
		StartCoroutine(StartGame(0.15F));
	}

	public void Back()
	{
		GameStateManager.Instance.ChangeToPreviousState();
	}

	private void HandleDoubleMenuClosed(MenuUIController obj)
	{
		StartGame();
	}

	private IEnumerator StartGame(float delay)
	{
		// Fades the music out over 1 second and flags a restart for the next OnGameStatePlay.
		FadePlaylistToVolume(0, 1);
		restartPlaylist = true;
		yield return new WaitForSeconds(delay);
		StartGame();
	}

	private void StartGame()
	{
		AudioController.Instance.PlayGameStartSound();
		StageController.Instance.CreateStage();
		GameStateManager.Instance.StartGame();
		// coinsVideoAvailable is set to true on every game start and on init.
		coinsVideoAvailable = true;
	}

	private void HandleChangeSelectedSkin(IItemToBuy item)
	{
        Skin skin = (Skin)item;
		requirementsController.UpdateState(skin);

		skinButtonsPanel.UpdateState(skin);
	}

	public void OnUnlockRandomSkinClick()
	{
		UnlockRandomSkin();
	}

	private void UnlockRandomSkin()
	{
		HideUI();
		UnlockRandomSkin(false);
	}

	public void UnlockRandomSkin(bool isGift)
	{
		// A null result means nothing was unlocked, and the method returns without touching the
		// slider or music.
		Skin skin = SkinsManager.Instance.UnlockRandomSkin(isGift);
		if(skin == null)
		{
			return;
		}

		FadePlaylistToVolume(0, 0.5F);
		sliderCreatorController.SliderCtrl.InputEnable = false;
		// Moves to the unlocked skin without slider animation before the unlock animation plays.
		sliderCreatorController.SliderCtrl.SelectItemByID(skin.GetID(), false);
		MenusUIManager.Instance.tranceBackground = unlockRandomAnimationBackground;
		sliderCreatorController.SliderCtrl.PlayUnlockRandom();
		OnUnlockRandomAnimation();
	}

	public void Flash(float delay)
	{
		flashTimeScale = 1;
		FlashIn(delay);
	}

	public void Flash(float delay, float timeScale)
	{
		flashTimeScale = timeScale;
		FlashIn(delay);
	}

	/// <summary>
	/// Raises the image alpha from 0 to flashAlpha, then FlashOut lowers it to 0. Both durations
	/// are scaled by flashTimeScale: at scale 0.5 the flash lasts 0.15 seconds in and 0.35 seconds
	/// out.
	/// </summary>
	private void FlashIn(float delay)
	{
		LeanTween.value(flashImage.gameObject, 0, flashAlpha, flashInDuration * flashTimeScale).setEase(flashInEase).setOnUpdate(
			(float val, object obj) =>
        	{
          		Image img = (Image)obj;
          		img.color = new Color(img.color.r, img.color.g, img.color.b, val);
        	}
		).setOnUpdateParam(flashImage).setOnComplete(
			(object obj) =>
			{
				SkinMenuUIController menu = (SkinMenuUIController)obj;
				menu.FlashOut();
			}
		).setOnCompleteParam(this).setDelay(delay);
	}

	private void FlashOut()
	{
		LeanTween.value(flashImage.gameObject, flashAlpha, 0, flashOutDuration * flashTimeScale).setOnUpdate(
			(float val, object obj) =>
			{
				Image img = (Image)obj;
				img.color = new Color(img.color.r, img.color.g, img.color.b, val);
			}
		).setOnUpdateParam(flashImage).setEase(flashOutEase);
	}

	private void UnlockRandomSkinAnimationTest()
	{
		MenusUIManager.Instance.tranceBackground = unlockRandomAnimationBackground;
		sliderCreatorController.SliderCtrl.PlayUnlockRandom();
	}
	
	public void OnGiftButtonClick()
	{
		giftButtonShown = false;
		if(giftButtonVisible)
		{
			HideGiftButton();
		}

		FadePlaylistToVolume(0.3F, 0.5F);
		if(TutorialController.Instance.IsGiftButtonActive)
		{
			TutorialController.Instance.DeactivateTutorial();
		}

		// The gift tutorial is marked complete even when it was not active.
		TutorialController.Instance.IsGiftButtonCompleted = true;

		HideButtons();
		
		MenusUIManager.Instance.giftAnimationMenu.GiveGift(OnGiveGiftCompleted);
	}

	private void OnGiveGiftCompleted()
	{
		// The free-gift timer resets only after the gift animation completes.
		GameStateManager.Instance.ResetFreeGiftTime();
		ShowBars();
		FadePlaylistToVolume(1, 1);
	}

	private void AnimateCoinsWonAndShowUI()
	{
		AnimateCoinsWon(ShowUI);
	}

	public void OnRuletaButtonClick()
	{
		if(TutorialController.Instance.IsRouletteButtonActive)
		{
			TutorialController.Instance.DeactivateTutorial();
		}

		TutorialController.Instance.IsRouletteButtonCompleted = true;

		HideButtons();
		AudioController.Instance.PlayMenuButtonPress();
		GameStateManager.Instance.ChangeStateTo(GameStateType.GIFT_SCREEN, false);
	}

	public void OnCoinsVideoButtonClick()
	{
	}
	
	private Action updateCoinsCompletedCallback;

	private void AnimateCoinsWon(Action callback)
	{
		// The callback is kept in a field, so only one count-up can be pending at a time.
		updateCoinsCompletedCallback = callback;
		// Coins from the game are added once and then zeroed, so a later run (such as after the
		// Facebook login) has nothing new to add.
		if(gameInfo.CurrentGameCoins > 0)
		{
			GameStateManager.Instance.AddCoins(gameInfo.CurrentGameCoins);
			gameInfo.CurrentGameCoins = 0;
		}

		if(coinsBarMenu.IsActive())
		{
			HideButtons();
			FadePlaylistToVolume(0.3F, 0.5F);
			coinsBarMenu.AnimateCoinsWon(currentCoinsCount, UpdateCoins, UpdateCoinsAnimationCompleted);
		}
		else
		{
			// Without the coins bar, the label counts from currentCoinsCount up to TotalCoins
			// through UpdateCoins(int).
			StartCoroutine(Utils.AnimateCoinsWonCoroutine(currentCoinsCount, gameInfo.TotalCoins, 
				(val) => UpdateCoins(val), UpdateCoinsAnimationCompleted, 0.0F, true));
		}
		
	}

	private void UpdateCoinsAnimationCompleted()
	{
		UpdateCoins();
		// The callback is cleared after it runs, so it fires once per AnimateCoinsWon call.
		if(updateCoinsCompletedCallback != null)
		{
			updateCoinsCompletedCallback();
		}
		updateCoinsCompletedCallback = null;
	}
	
	private void PlayUnlockByScoreAnimation()
	{
		animator.Play("UnlockByScore", -1, 0);
		// Hides the requirement tick so the unlock animation can reveal it.
		requirementsController.requiredTickCanvas.alpha = 0;
	}

	public void PlaySoundUnlockByScoreStart()
	{
		MasterAudio.PlaySound("unlock_by_score_start_sound");
	}

	public void PlaySoundUnlockByScoreImpact()
	{
		MasterAudio.PlaySound("unlock_by_score_impact_sound");
	}

	public void PlaySoundUnlockByScoreVictory()
	{
		MasterAudio.PlaySound("unlock_by_score_victory_sound");
	}

	public void OnUnlockByScoreFlashEvent()
	{
		Flash(0, 0.5F);
	}

	public void OnUnlockByScoreAnimationEvent()
	{
		Skin currentSkin = sliderCreatorController.SliderCtrl.GetSelectedItem() as Skin;
		// Records in SkinsManager that the unlock animation was shown, then refreshes the slider
		// and reselects the skin without animation so it shows the new state.
		SkinsManager.Instance.MarkSkinUnlockAnimationAsShown(currentSkin);
		sliderCreatorController.SliderCtrl.Refresh();
		sliderCreatorController.SliderCtrl.SelectItemByID(currentSkin.GetID(), false);
	}

	public void OnUnlockByScoreAnimationCompleted()
	{
		HandleChangeSelectedSkin(sliderCreatorController.SliderCtrl.GetSelectedItem());

		float animationTime = 0;
		// Chains to the next newly unlocked skin if there is one; otherwise the buttons appear
		// after 0.25 seconds.
		bool selectUnlockSkin = SelectNewUnlockedSkin(true, out animationTime);
		if(selectUnlockSkin)
		{
			LeanTween.delayedCall(gameObject, animationTime, PlayUnlockByScoreAnimation);
		}
		else
		{
			LeanTween.delayedCall(gameObject, 0.25F, PlayShowUIAnimation);
		}
	}

	public void OnFacebookButtonClick()
	{
	}

	public void OnTournamentButtonClick()
	{
		ShowTournamentView();
	}

	private void ShowTournamentView()
	{
		FadePlaylistToVolume(0.3F, 0.5F);
		HideButtons();
		HideBars();
		// The tournament view opens 0.1 seconds after the buttons and bars start hiding.
		LeanTween.delayedCall(gameObject, 0.1F, () => {
			tournamentView.Show();
		});
	}

	private void HideButtons()
	{
		// The guard stops the "HideButtons" animation from replaying when the buttons are already
		// hidden.
		if(!buttonsVisible)
		{
			return;
		}
		buttonsVisible = false;
		sliderCreatorController.SliderCtrl.InputEnable = false;
		animator.Play("HideButtons", -1, 0);
	}

	private void HandleTournamentUIClosed(TournamentUIController obj)
	{
		FadePlaylistToVolume(1, 1);
		animateSliderOnUnlockNew = true;
		ShowMenuAfterMenuClosed();
	}

	private void ShowMenuAfterMenuClosed()
	{
		// If the tournament opened before the menu started, StartMenu runs first, and
		// OnShowAnimationCompleted is called directly now that menuStarted is set.
		if(menuStarted)
		{
			ShowBars();
		}
		else
		{
			StartMenu();
			UpdateBarsAnimators();
			OnShowAnimationCompleted();
		}
	}

	private void HandleCoinsBarMenuClosed()
	{
		FadePlaylistToVolume(1, 1);
	}
    
	/// <summary>
	/// Flash tuning: peak alpha, in and out durations in seconds, and eases, all scaled by
	/// flashTimeScale.
	/// </summary>
	public float flashAlpha = 0.5F;
	public float flashInDuration = 0.3F;
	public LeanTweenType flashInEase = LeanTweenType.easeInQuad;
	public float flashOutDuration = 0.7F;
	public LeanTweenType flashOutEase = LeanTweenType.easeOutQuad;
	private float flashTimeScale = 1;

	private int debugCoinsAmount = 100;
	private bool restartPlaylist = true;

	private bool menuStarted;

	private bool giftButtonVisible;
	private bool giftButtonShown;
	/// <summary>
	/// Seconds the gift button stays up while the gift is not ready.
	/// </summary>
	private float giftButtonMaxDelayToHide = 3;
	private float giftButtonDelayToHide;

	private bool buttonsVisible;

	/// <summary>
	/// While the gift button is visible and the gift is not ready, a countdown from 3 seconds runs
	/// on TimeController's delta time and then hides the button. If the gift becomes ready later,
	/// the button shows again, but only if it had been shown before.
	/// </summary>
	private void Update()
	{
		if(giftButtonVisible && !giftPanel.IsReady)
		{
			if(giftButtonDelayToHide > 0)
			{
				giftButtonDelayToHide -= TimeController.Instance.DeltaTime;
				if(giftButtonDelayToHide <= 0)
				{
					HideGiftButton();
				}
			}
		}
		else if(!giftButtonVisible && giftPanel.IsReady && giftButtonShown)
		{
			ShowGiftButton();
		}
	}
	
	
	public void OnShowLeaderboardsClick()
	{
		ServicesManager.ShowLeaderboards();
	}
	
	public void OnShowAchievementsClick()
	{
		ServicesManager.ShowAchievements();
	}

	public void OnRateAppClick()
	{
		ServicesManager.RateApp();
	}
}
