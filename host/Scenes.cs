using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's two scenes as the Unity player loads them: the menu scene, first in the build, and
/// the game scene that it loads additively behind itself.
/// </summary>
static class Scenes
{
	public const string MenuScene = "MainMenu";
	public const string GameScene = "Game";

	public static void Register()
	{
		Engine.RegisterScene(MenuScene, BuildMenu);
		Engine.RegisterScene(GameScene, BuildGame);
	}

	static void BuildMenu()
	{
		GameObject canvas = Root("MainMenuCanvas");
		MainMenuSceneScript menu = canvas.AddComponent<MainMenuSceneScript>();
		menu.sceneToLoad = GameScene;
		menu.background = Add<Image>(canvas, "Background");
		menu.logoAnimator = Add<Animator>(canvas, "Logo").Clip("Loop", 2f);
		menu.loadingUI = Label(canvas, "Loading", "LOADING...");
		menu.tapToStartUI = Label(canvas, "TapToStart", "TAP TO START");
		GameObject ui = Go("MenuUI", canvas);
		ui.AddComponent<AnimationEvents>();
		ui.AddComponent<AnimatedChildren>();
		GameObject buttons = Go("Buttons", ui);
		buttons.SetActive(false);
		Button(buttons, "Skip", menu.Skip);
		Button(buttons, "Connect", menu.ConnectToFacebook);
		menu.menuUIAnimator = ui.AddComponent<Animator>()
			.Clip("ShowButtons", 0.5f, ("ShowChild", 0f, "Buttons"))
			.Clip("HideButtons", 0.5f, ("HideChild", 0.5f, "Buttons"), ("OnAnimationEvent", 0.5f, "hide"));

		LoadLanguageScript language = Root("LoadLanguage").AddComponent<LoadLanguageScript>();
		language.configuration = Array.ConvertAll((Languages[])Enum.GetValues(typeof(Languages)), l => new LanguageConfiguration { language = l, font1Scale = 1f, font2Scale = 1f });
		Finish();
	}

	static void BuildGame()
	{
		Global global = Root("Global", "Global").AddComponent<Global>();
		global.gameBalance = Add<GameBalanceConfigurations>(global.gameObject, "GameBalance");
		Root("GameStateManager", "GameStateManager").AddComponent<GameStateManager>();
		Root("TimeController", "TimeController").AddComponent<TimeController>();
		Root("AudioController").AddComponent<AudioController>();
		Transitions();

		GameObject cam = Root("Main Camera", "MainCamera");
		cam.AddComponent<CameraController>().cam = cam.AddComponent<Camera>();
		BackgroundController backgrounds = Root("Backgrounds").AddComponent<BackgroundController>();
		backgrounds.backgrounds = new[] { Add<BackgroundScript>(backgrounds.gameObject, "Background") };
		Skins();

		StageController stages = Root("StageController", "StageController").AddComponent<StageController>();
		stages.stagePrefabs = new[] { StagePrefab() };
		PlayerController player = Root("PlayerController", "PlayerController").AddComponent<PlayerController>();
		player.playerPrefab = PlayerPrefab().transform;
		player.playerPosition = Add<RelativeScreenPosition>(player.gameObject, "PlayerPosition").transform;
		player.playingController = Root("PlayingController").AddComponent<PlayingController>();

		GameObject canvas = Root("Canvas");
		Menus(canvas);
		Hud(canvas);
		FlashUIController flash = Add<FlashUIController>(canvas, "Flash", "FlashUI");
		flash.animator = flash.gameObject.AddComponent<Animator>()
			.Clip("Flash", 0.5f, ("OnFlashCompleted", 0.5f, null))
			.Clip("FlashFast", 0.25f, ("OnFlashCompleted", 0.25f, null));
		flash.canvasGroup = flash.gameObject.AddComponent<CanvasGroup>();
		Finish();
	}

	/// <summary>
	/// The default (switch under a cover) and flash transitions. Show fires the switch event once
	/// covered, Hide and Flash the completed event at their end.
	/// </summary>
	static void Transitions()
	{
		GameObject root = Root("TransitionsController", "TransitionsController");
		root.AddComponent<TransitionsController>();
		TransitionUIController fade = Transition<TransitionUIController>(root, "Transition", "TransitionUI");
		fade.animator.Clip("Show", 0.5f, ("OnSwitchAnimationEvent", 0.5f, null)).Clip("Hide", 0.5f, ("OnCompletedAnimationEvent", 0.5f, null));
		TransitionFlashUIController flash = Transition<TransitionFlashUIController>(root, "FlashTransition", "TransitionFlashUI");
		flash.animator.Clip("Show", 0.25f, ("OnSwitchAnimationEvent", 0.25f, null)).Clip("Hide", 0.5f, ("OnCompletedAnimationEvent", 0.5f, null))
			.Clip("Flash", 0.75f, ("OnCompletedAnimationEvent", 0.75f, null));
	}

	static T Transition<T>(GameObject parent, string name, string tag) where T : TransitionUIController
	{
		T t = Add<T>(parent, name, tag);
		t.animator = t.gameObject.AddComponent<Animator>();
		t.canvasGroup = t.gameObject.AddComponent<CanvasGroup>();
		t.container = Go("Container", t.gameObject);
		Add<Image>(t.container, "Cover");
		t.container.SetActive(false);
		return t;
	}

	/// <summary>
	/// The skins, children of the manager's container in slider order: the random pick, the basic
	/// ones, and one for each unlock rule.
	/// </summary>
	static void Skins()
	{
		GameObject root = Root("SkinsManager");
		SkinsManager manager = root.AddComponent<SkinsManager>();
		root.AddComponent<SkinConfigurationManager>();
		GameObject container = Go("Skins", root);
		manager.skinsContainer = container.transform;
		Skin(container, 0, "SKIN_RANDOM", s => { s.locked = false; s.isRandom = true; });
		Skin(container, 1, "SKIN_SCALONI", s => { s.locked = false; s.basicSkin = true; });
		Skin(container, 2, "SKIN_ESTI", s => { s.locked = false; s.basicSkin = true; });
		Skin(container, 3, "SKIN_RUNNER", s => s.scoreToUnlock = 50);
		Skin(container, 4, "SKIN_VETERAN", s => s.totalScoreToUnlock = 500);
		Skin(container, 5, "SKIN_FACEBOOK", s => s.isFacebook = true);
		Skin(container, 6, "SKIN_JIMMY", s => { s.isGift = true; s.isFirstRandom = true; });
		Skin(container, 7, "SKIN_JESUS", s => s.isGift = true);
	}

	static void Skin(GameObject container, int id, string key, Action<Skin> set)
	{
		Skin skin = Add<Skin>(container, key);
		skin.ID = id;
		skin.nameKey = key;
		skin.skinMaterial = new Material() { name = key };
		skin.whiteSprite = Resources.Load<Sprite>("Skins/" + key);
		skin.prefab = Prefab(key);
		skin.prefab.AddComponent<PrefabScaloniSliderInstance>();
		set(skin);
	}

	/// <summary>
	/// A stand-in stage until the stage blocks come: one ground platform under the start point.
	/// </summary>
	static GameObject StagePrefab()
	{
		GameObject stage = Prefab("Stage");
		stage.AddComponent<Stage>();
		BoxCollider2D floor = Add<BoxCollider2D>(stage, "Floor");
		floor.isTrigger = true;
		floor.size = new Vector2(6f, 1f);
		floor.gameObject.layer = LayerMask.NameToLayer("Ground");
		floor.transform.localPosition = new Vector3(0f, -1.5f, 0f);
		return stage;
	}

	static GameObject PlayerPrefab()
	{
		GameObject player = Prefab("Player");
		player.layer = LayerMask.NameToLayer("Player");
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<BoxCollider2D>();
		ExplosionController explosion = player.AddComponent<ExplosionController>();
		explosion.explosionPrefab = Prefab("Explosion").transform;
		explosion.newDeathClipPrefab = Prefab("DeathClip");
		explosion.newDeathClipPrefab.AddComponent<Destroyer>();
		player.AddComponent<HealthScript>().explosion = explosion;
		player.AddComponent<ScaloniMovementController>();
		player.AddComponent<ScaloniJetpackMovementScript>().enabled = false;
		player.AddComponent<PlayerCollisionsHandler>();
		player.AddComponent<PlayerInstanceController>();
		return player;
	}

	/// <summary>
	/// A menu observing the given state, with the Show and Hide clips that end its animations
	/// (showTime 0: the caller registers them).
	/// </summary>
	static T Menu<T>(GameObject parent, string name, GameStateType state, string tag = null, float showTime = 0.35f) where T : MenuUIController
	{
		T menu = Add<T>(parent, name, tag);
		menu.gameState = state;
		menu.gameObject.AddComponent<CanvasGroup>();
		Animator animator = menu.gameObject.AddComponent<Animator>();
		if (showTime > 0f)
			animator.Clip("Show", showTime, ("OnShowAnimationCompleted", showTime, null)).Clip("Hide", 0.35f, ("OnHideAnimationCompleted", 0.35f, null));
		return menu;
	}

	static void Menus(GameObject canvas)
	{
		MenusUIManager manager = Add<MenusUIManager>(canvas, "MenusUIManager", "MenusUIManager");
		GameObject root = manager.gameObject;

		MainMenuUIController main = Menu<MainMenuUIController>(root, "MainMenu", GameStateType.MAIN_MENU);
		Button(main.gameObject, "Start", main.OnStartButtonClick);
		Button(main.gameObject, "Skins", main.OnSkinsMenuButtonClick);

		LoadingScreenUIController loading = Menu<LoadingScreenUIController>(canvas, "LoadingScreen", GameStateType.NONE, "LoadingScreenUIController");
		Label(loading.gameObject, "Text", "LOADING...");

		CoinsMultiplierMenuUIController multiplier = Menu<CoinsMultiplierMenuUIController>(root, "CoinsMultiplierMenu", GameStateType.COINS_MULTIPLIER_MENU);
		Button(multiplier.gameObject, "Accept", multiplier.OnAcceptButtonClick);
		Button(multiplier.gameObject, "Skip", multiplier.OnSkipButtonClick);

		GameOverMenuUIController gameOver = Menu<GameOverMenuUIController>(root, "GameOverMenu", GameStateType.GAME_OVER);
		gameOver.animatedText = FloatingText(gameOver.gameObject, "GameOverText", "GAME OVER");
		gameOver.doubleCoinsButton = Button(gameOver.gameObject, "DoubleCoins", gameOver.OnDoubleCoinsButtonClick);
		gameOver.buttons = new[] { Button(gameOver.gameObject, "Skip", gameOver.OnSkipButtonClick) };

		ContinueMenuUIController continueMenu = Menu<ContinueMenuUIController>(root, "ContinueMenu", GameStateType.CONTINUE_MENU);
		continueMenu.continueText = FloatingText(continueMenu.gameObject, "ContinueText", "CONTINUE?");
		Button(continueMenu.gameObject, "Continue", continueMenu.OnContinueButtonClick);
		Button(continueMenu.gameObject, "Quit", continueMenu.OnQuitButtonClick);

		GiftMenuUIController gift = Menu<GiftMenuUIController>(root, "GiftMenu", GameStateType.GIFT_MENU);
		gift.GetComponent<Animator>().Clip("Open", 1f, ("GoToGiftScreen", 1f, null));
		Button(gift.gameObject, "Accept", gift.OnAcceptButtonClick);
		Button(gift.gameObject, "Skip", gift.OnSkipButtonClick);

		GiftAnimationUIController giftAnimation = Menu<GiftAnimationUIController>(root, "GiftAnimation", GameStateType.NONE, null, 0f);
		giftAnimation.GetComponent<Animator>()
			.Clip("Show", 1.5f, ("OnSoundStartEvent", 0f, null), ("OnShowAnimationCompleted", 0.35f, null), ("OnSoundHappyEvent", 0.35f, null),
				("OnSoundExplosionEvent", 1.2f, null), ("OnOpenAnimationEvent", 1.2f, null))
			.Clip("Hide", 0.35f, ("OnHideAnimationCompleted", 0.35f, null));
		giftAnimation.coinsPopup = CoinsPopup(giftAnimation.gameObject);
		manager.giftAnimationMenu = giftAnimation;

		TournamentUIController tournament = Tournament(root);
		SkinMenuUIController skins = SkinsMenu(root, tournament, loading, multiplier);

		GiftScreenUIController roulette = Menu<GiftScreenUIController>(root, "GiftScreen", GameStateType.GIFT_SCREEN);
		roulette.gameObject.AddComponent<AnimatedChildren>();
		roulette.GetComponent<Animator>().Clip("ShowSpin", 0.35f, ("ShowChild", 0f, "Spin"), ("OnShowSpinCompleted", 0.35f, null)).Clip("HideSpin", 0.35f, ("HideChild", 0.35f, "Spin"));
		roulette.skinsMenu = skins;
		roulette.coinsPopup = CoinsPopup(roulette.gameObject);
		roulette.spinButton = Button(roulette.gameObject, "Spin", roulette.OnSpinButtonClick);
		roulette.quitButton = Button(roulette.gameObject, "Quit", roulette.OnQuitButonClick);
		var prizes = new[] { (RoulettePrizeType.COINS, 25), (RoulettePrizeType.COINS, 50), (RoulettePrizeType.TRY_AGAIN, 0), (RoulettePrizeType.COINS, 100),
			(RoulettePrizeType.SKIN, 0), (RoulettePrizeType.COINS, 200), (RoulettePrizeType.COINS, 150), (RoulettePrizeType.TRY_AGAIN, 0) };
		roulette.prizePanels = Array.ConvertAll(prizes, p =>
		{
			RoulettePrizeScript panel = Add<RoulettePrizeScript>(roulette.gameObject, "Prize" + p.Item1 + p.Item2);
			panel.prize = new RoulettePrize { type = p.Item1, amount = p.Item2 };
			return panel;
		});
		// Unused by the code: kept hidden.
		roulette.tryAgainButton = Add<Button>(Go("Unused", roulette.gameObject), "TryAgain");
		roulette.duplicateButton = Add<Button>(roulette.tryAgainButton.transform.parent.gameObject, "Duplicate");
		roulette.tryAgainButton.transform.parent.gameObject.SetActive(false);
	}

	static SkinMenuUIController SkinsMenu(GameObject root, TournamentUIController tournament, LoadingScreenUIController loading, CoinsMultiplierMenuUIController multiplier)
	{
		SkinMenuUIController menu = Menu<SkinMenuUIController>(root, "SkinsMenu", GameStateType.SKINS_MENU, "SkinMenuUIController");
		GameObject go = menu.gameObject;
		go.AddComponent<AnimatedChildren>();
		go.GetComponent<Animator>()
			.Clip("ShowUI", 0.5f, ("ShowChild", 0f, "SkinButtons"), ("OnShowUIAnimationCompleted", 0.5f, null))
			.Clip("HideUI", 0.35f, ("HideChild", 0.35f, "SkinButtons"))
			.Clip("HideButtons", 0.35f, ("HideChild", 0.35f, "SkinButtons"))
			.Clip("UnlockByScore", 2f, ("PlaySoundUnlockByScoreStart", 0f, null), ("OnUnlockByScoreFlashEvent", 0.8f, null), ("PlaySoundUnlockByScoreImpact", 0.8f, null),
				("OnUnlockByScoreAnimationEvent", 1f, null), ("PlaySoundUnlockByScoreVictory", 1.2f, null), ("OnUnlockByScoreAnimationCompleted", 2f, null));
		menu.tournamentView = tournament;
		menu.loadinScreen = loading;
		menu.doubleCoinsMenu = multiplier;
		menu.coinsPopup = CoinsPopup(go);

		SliderCreatorController slider = Add<SliderCreatorController>(go, "SkinsSlider");
		slider.sliderContainer = slider.transform;
		GameObject sliderPrefab = Prefab("Slider");
		SliderController sliderCtrl = sliderPrefab.AddComponent<SliderController>();
		sliderCtrl.itemsController = sliderPrefab.AddComponent<SliderItemsController>();
		sliderCtrl.itemsController.itemPrefab = SliderItemPrefab();
		slider.sliderPrefab = sliderPrefab;
		menu.sliderCreatorController = slider;

		menu.requirementsController = Add<SkinMenuRequirementsScript>(go, "Requirements");
		SkinButtonsScript skinButtons = Add<SkinButtonsScript>(go, "SkinButtons");
		skinButtons.selectSkinButton = ButtonUI(skinButtons.gameObject, "Select", menu.OnSelectSkinButtonClick);
		skinButtons.buySkinButton = ButtonUI(skinButtons.gameObject, "Buy", menu.OnBuyButtonClick);
		skinButtons.facebookSkinButton = ButtonUI(skinButtons.gameObject, "Facebook", menu.OnFacebookConnectClick);
		skinButtons.getSkinButton = ButtonUI(skinButtons.gameObject, "Get", menu.OnGetButtonClick);
		skinButtons.skinNameText = Label(skinButtons.gameObject, "SkinName", "");
		skinButtons.gameObject.SetActive(false);
		menu.skinButtonsPanel = skinButtons;

		GameObject bars = Go("Bars", go);
		menu.barsContainer = bars;
		menu.giftPanel = GiftPanel(bars, "Gift", false, menu.OnGiftButtonClick);
		menu.rouletteButton = GiftPanel(bars, "Roulette", true, menu.OnRuletaButtonClick);
		menu.coinsBarMenu = CoinsBar(bars, menu);
		TournamentButtonController tournamentButton = Add<TournamentButtonController>(bars, "TournamentButton");
		tournamentButton.tournamentView = tournament;
		tournamentButton.localPositionIcon = Add<Image>(Go("LocalBadge", tournamentButton.gameObject), "Icon");
		tournamentButton.friendsPositionIcon = Add<Image>(Go("FriendsBadge", tournamentButton.gameObject), "Icon");
		Button(tournamentButton.gameObject, "Tournament", menu.OnTournamentButtonClick);
		menu.tournamentButton = tournamentButton;
		Button(bars, "Leaderboards", menu.OnShowLeaderboardsClick);
		Button(bars, "Achievements", menu.OnShowAchievementsClick);
		Button(bars, "RateApp", menu.OnRateAppClick);

		TutorialController tutorial = Add<TutorialController>(root.transform.parent.gameObject, "Tutorial", "Tutorial");
		tutorial.gameObject.AddComponent<CanvasGroup>();
		tutorial.giftButtonTutorial = Tutorial(tutorial.gameObject, "GiftButtonTutorial", menu.giftPanel.transform);
		tutorial.rouletteButtonTutorial = Tutorial(tutorial.gameObject, "RouletteButtonTutorial", menu.rouletteButton.transform);
		tutorial.rouletteSpinTutorial = Tutorial(tutorial.gameObject, "RouletteSpinTutorial", null);
		return menu;
	}

	/// <summary>
	/// A skin's slot in the slider. Its Trance (get) and UnlockRandom clips show the skin alone,
	/// flash it white, and end by handing back to the slider.
	/// </summary>
	static GameObject SliderItemPrefab()
	{
		GameObject prefab = Prefab("SliderItem");
		ScaloniPrefabSliderItem item = prefab.AddComponent<ScaloniPrefabSliderItem>();
		item.prefabContainer = Go("Container", prefab).transform;
		item.floatingMov = item.prefabContainer.gameObject.AddComponent<FloatingMov>();
		prefab.AddComponent<Animator>()
			.Clip("Trance", 2f, ("PlayGetStartSound", 0f, null), ("StartTrance", 0f, null), ("FadeSkinToWhite", 0f, 0.5f), ("PlayExplosionSound", 1f, null),
				("RevertWhiteFade", 1f, 0.5f), ("PlayStarsParticles", 1f, null), ("ActivateAllItems", 1f, null), ("PlayVictorySound", 1.2f, null), ("OnTranceAnimationCompleted", 2f, null))
			.Clip("UnlockRandom", 2.5f, ("PlayStartSound", 0f, null), ("StartTrance", 0f, null), ("RandomizeWhiteSprites", 0f, null), ("StopRandomize", 1.5f, null),
				("FadeSkinToWhite", 1.5f, 0.1f), ("PlayExplosionSound", 1.5f, null), ("RevertWhiteFade", 1.6f, 0.5f), ("PlayStarsParticles", 1.6f, null),
				("ActivateAllItems", 1.6f, null), ("PlayVictorySound2", 1.8f, null), ("OnTranceAnimationCompleted", 2.5f, null));
		return prefab;
	}

	static TutorialScript Tutorial(GameObject parent, string name, Transform target)
	{
		TutorialScript tutorial = Add<TutorialScript>(parent, name);
		tutorial.handPosition = target;
		if (target != null)
			tutorial.elements = new[] { target.gameObject.AddComponent<TutorialElementScript>() };
		return tutorial;
	}

	static GiftPanelScript GiftPanel(GameObject parent, string name, bool roulette, UnityEngine.Events.UnityAction onClick)
	{
		Button button = Button(parent, name, onClick);
		GiftPanelScript panel = button.gameObject.AddComponent<GiftPanelScript>();
		panel.button = button;
		panel.isRoullete = roulette;
		panel.animator = button.gameObject.AddComponent<Animator>();
		panel.timer = Label(button.gameObject, "Timer", "");
		return panel;
	}

	static NewCoinsBarMenuController CoinsBar(GameObject parent, SkinMenuUIController skins)
	{
		NewCoinsBarMenuController menu = Add<NewCoinsBarMenuController>(parent, "CoinsBar");
		menu.gameObject.AddComponent<Animator>()
			.Clip("CloseMenu", 0.5f, ("OnHideCompleted", 0.5f, null))
			.Clip("HideOnClaim", 0.5f, ("OnHideOnClaimCompleted", 0.5f, null))
			.Clip("Show", 0.5f, ("OnShowCompleted", 0.5f, null));
		NewCoinsBarUIControllerV3 bar = Add<NewCoinsBarUIControllerV3>(menu.gameObject, "Bar");
		bar.randomSkinButton = Button(bar.gameObject, "UnlockRandom", skins.OnUnlockRandomSkinClick);
		menu.barObject = bar.gameObject;
		menu.buttons = Add<CanvasGroup>(menu.gameObject, "ClaimButtons");
		menu.buttons.alpha = 0f;
		menu.buttons.interactable = false;
		Button(menu.buttons.gameObject, "Claim", menu.OnClaimButtonClick);
		menu.coinsController = Add<NewCoinsBarCoinsController>(menu.gameObject, "Coins");
		return menu;
	}

	static TournamentUIController Tournament(GameObject root)
	{
		TournamentUIController tournament = Menu<TournamentUIController>(root, "Tournament", GameStateType.NONE);
		GameObject go = tournament.gameObject;
		go.AddComponent<GraphicRaycaster>();
		tournament.localLeaderboard = Leaderboard(go, "LocalLeaderboard");
		tournament.friendsLeaderboard = Leaderboard(go, "FriendsLeaderboard");
		tournament.fbConnectPanelPrefab = Prefab("FacebookConnectPanel");
		Button(tournament.fbConnectPanelPrefab, "TournamentConnect", tournament.OnFacebookConnectClick);
		tournament.localTabButton = Button(go, "LocalTab", tournament.ShowLocalLeaderboard);
		tournament.friendsTabButton = Button(go, "FriendsTab", tournament.ShowFriendsLeaderboard);
		Button(go, "Quit", tournament.OnQuitButtonClick);
		Button(go, "RestartTournament", tournament.OnRestartLocalTournamentClick);
		return tournament;
	}

	static LeaderboardViewUI Leaderboard(GameObject parent, string name)
	{
		LeaderboardViewUI board = Add<LeaderboardViewUI>(parent, name);
		board.timerView = Add<LeaderboardTimerViewUI>(board.gameObject, "Timer");
		board.badgesByPosition = Sprites("Badges/", "Gold", "Silver", "Bronze", "Other", "Last");
		GameObject item = Prefab(name + "Item");
		item.AddComponent<Animator>();
		LeaderboardItemViewUI row = item.AddComponent<LeaderboardItemViewUI>();
		row.prizeIconsByPosition = Sprites("Prizes/", "First", "Second", "Third");
		row.positionMarksByPosition = Sprites("Marks/", "First", "Second", "Third");
		row.playerBackgroundsSprite = Sprites("Backgrounds/", "Prize", "NoPrize");
		board.itemPrefab = item;
		board.emptyLeaderboardPrefab = Prefab(name + "Empty");
		board.newChampionshipPanelPrefab = Prefab(name + "NewChampionship");
		board.newChampionshipPanelPrefab.AddComponent<LeaderboardPanelView>();
		board.finishedChampionshipPanelPrefab = Prefab(name + "FinishedChampionship");
		board.finishedChampionshipPanelPrefab.AddComponent<ChampionshipFinishedLeaderboardPanelView>();
		return board;
	}

	static Sprite[] Sprites(string folder, params string[] names)
	{
		return Array.ConvertAll(names, n => Resources.Load<Sprite>(folder + n));
	}

	static CoinsPopupController CoinsPopup(GameObject parent)
	{
		CoinsPopupController popup = Add<CoinsPopupController>(parent, "CoinsPopup");
		popup.gameObject.SetActive(false);
		return popup;
	}

	static ButtonUI ButtonUI(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Button button = Button(parent, name, onClick);
		ButtonUI ui = button.gameObject.AddComponent<ButtonUI>();
		ui.button = button;
		return ui;
	}

	static FloatingTextScript FloatingText(GameObject parent, string name, string text)
	{
		FloatingTextScript floating = Add<FloatingTextScript>(parent, name);
		floating.text = text;
		GameObject letter = Prefab("Letter");
		letter.AddComponent<Animator>();
		letter.AddComponent<Text>();
		floating.letterPrefab = letter;
		return floating;
	}

	static void Hud(GameObject canvas)
	{
		HudUIController hud = Menu<HudUIController>(canvas, "HUD", GameStateType.PLAYING);
		GameObject go = hud.gameObject;
		hud.scoreText = Label(go, "Score", "0");
		hud.stageText = Label(go, "Stage", "");
		hud.multiplierText = Label(go, "Multiplier", "");
		hud.bonusBoxes = Add<HUDBonusBoxesScript>(go, "BonusBoxes");
		hud.bonusBoxes.boxes = new[] { Add<Image>(hud.bonusBoxes.gameObject, "Box1"), Add<Image>(hud.bonusBoxes.gameObject, "Box2"), Add<Image>(hud.bonusBoxes.gameObject, "Box3") };
		hud.livesScores = Add<LivesScoresUIController>(go, "LivesScores");
		GameObject item = Prefab("LivesScoresItem");
		item.AddComponent<Animator>().Clip("Hide", 0.3f, ("OnHideCompleted", 0.3f, null));
		LivesScoresItemUIScript rival = item.AddComponent<LivesScoresItemUIScript>();
		rival.nameText = Label(item, "RivalName", "");
		rival.scoreText = Label(item, "RivalScore", "");
		hud.livesScores.scoreItemPrefab = item;
		PauseUIController pause = Add<PauseUIController>(canvas, "Pause");
		pause.gameObject.AddComponent<CanvasGroup>();
		pause.animator = pause.gameObject.AddComponent<Animator>();
		pause.pauseText = FloatingText(pause.gameObject, "PauseText", "PAUSE");
		pause.countdownText = Label(pause.gameObject, "Countdown", "");
		pause.gameObject.SetActive(false);
		hud.pauseUI = pause;
		hud.pauseButton = Button(go, "Pause", hud.OnPauseButtonClick).gameObject;
	}
}

/// <summary>
/// Stands in for a clip's curves on its children's active state: the clip's events name the child
/// to show or hide.
/// </summary>
class AnimatedChildren : MonoBehaviour
{
	void ShowChild(string child)
	{
		Child(child).SetActive(true);
	}

	void HideChild(string child)
	{
		Child(child).SetActive(false);
	}

	GameObject Child(string name)
	{
		foreach (Transform t in transform)
			if (t.name == name)
				return t.gameObject;
		return null;
	}
}
