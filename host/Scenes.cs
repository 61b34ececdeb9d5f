/*
 * Registers one builder for each of the two scenes with Engine, and each builder creates its
 * scene's objects in code. BuildMenu makes the title canvas, which points at the game scene as the
 * one to load, plus a language loader. BuildGame creates the global and manager roots,
 * transitions, camera, backgrounds, skins, stage and player, then a canvas holding the menus,
 * settings, HUD and flash. Each builder ends with Finish. Menu and Transition give each screen the
 * animator, canvas group and clips its controller expects. Menus must run before Settings, because
 * Settings finds the skins menu's bars container on that canvas.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The game's two scenes as the Unity player loads them: the menu scene, first in the build, and
/// the game scene that it loads additively behind itself.
/// </summary>
static partial class Scenes
{
	public const string MenuScene = "MainMenu";
	public const string GameScene = "Game";

	public static void Register()
	{
		// Each scene name is paired with its builder; sceneToLoad reuses the GameScene constant.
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
		// The buttons start hidden; ShowButtons shows them by naming "Buttons" in its ShowChild
		// event.
		buttons.SetActive(false);
		Button(buttons, "Skip", menu.Skip);
		Button(buttons, "Connect", menu.ConnectToFacebook);
		// HideButtons hides the buttons and raises OnAnimationEvent with "hide" at 0.5 seconds,
		// which is the end of the clip.
		menu.menuUIAnimator = ui.AddComponent<Animator>()
			.Clip("ShowButtons", 0.5f, ("ShowChild", 0f, "Buttons"))
			.Clip("HideButtons", 0.5f, ("HideChild", 0.5f, "Buttons"), ("OnAnimationEvent", 0.5f, "hide"));

		// This builds the same language configurations that Settings gives its own
		// LoadLanguageScript.
		Root("LoadLanguage").AddComponent<LoadLanguageScript>().configuration = LanguageConfigurations();
		Finish();
	}

	static void BuildGame()
	{
		// The second argument to Root is a tag, so these roots can be found by tag.
		Global global = Root("Global", "Global").AddComponent<Global>();
		global.gameBalance = Add<GameBalanceConfigurations>(global.gameObject, "GameBalance");
		Root("GameStateManager", "GameStateManager").AddComponent<GameStateManager>();
		// scaleOnRealTime is set to true.
		Root("TimeController", "TimeController").AddComponent<TimeController>().scaleOnRealTime = true;
		Root("AudioController").AddComponent<AudioController>();
		Transitions();

		GameObject cam = Root("Main Camera", "MainCamera");
		cam.AddComponent<CameraController>().cam = cam.AddComponent<Camera>();
		BackgroundController backgrounds = Root("Backgrounds").AddComponent<BackgroundController>();
		// There is one background and one stage prefab, so each array has a single entry.
		backgrounds.backgrounds = new[] { Background(backgrounds.gameObject) };
		Skins();

		StageController stages = Root("StageController", "StageController").AddComponent<StageController>();
		stages.stagePrefabs = new[] { StagePrefab(global) };
		PlayerController player = Root("PlayerController", "PlayerController").AddComponent<PlayerController>();
		player.playerPrefab = PlayerPrefab().transform;
		player.playerPosition = Add<RelativeScreenPosition>(player.gameObject, "PlayerPosition").transform;
		player.playingController = Root("PlayingController").AddComponent<PlayingController>();

		GameObject canvas = Root("Canvas");
		// Menus builds the skins menu, and Settings reads its barsContainer from the canvas, so
		// these two calls cannot be swapped.
		Menus(canvas);
		Settings(canvas);
		Hud(canvas);
		FlashUIController flash = Add<FlashUIController>(canvas, "Flash", "FlashUI");
		// Both clips fire OnFlashCompleted at their end, at 0.5 seconds and at 0.25 seconds.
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
		// The flash transition covers in 0.25 seconds, half the fade's time. Its Flash clip fires
		// only the completed event, at 0.75 seconds.
		flash.animator.Clip("Show", 0.25f, ("OnSwitchAnimationEvent", 0.25f, null)).Clip("Hide", 0.5f, ("OnCompletedAnimationEvent", 0.5f, null))
			.Clip("Flash", 0.75f, ("OnCompletedAnimationEvent", 0.75f, null));
	}

	/// <summary>
	/// The cover image sits in a container that starts inactive.
	/// </summary>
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

		// The loading screen is parented to the canvas rather than the manager, and it is tagged
		// so it can be found.
		LoadingScreenUIController loading = Menu<LoadingScreenUIController>(canvas, "LoadingScreen", GameStateType.NONE, "LoadingScreenUIController");
		Label(loading.gameObject, "Text", "LOADING...");

		CoinsMultiplierMenuUIController multiplier = Menu<CoinsMultiplierMenuUIController>(root, "CoinsMultiplierMenu", GameStateType.COINS_MULTIPLIER_MENU);
		Button(multiplier.gameObject, "Accept", multiplier.OnAcceptButtonClick);
		Button(multiplier.gameObject, "Skip", multiplier.OnSkipButtonClick);

		GameOverMenuUIController gameOver = Menu<GameOverMenuUIController>(root, "GameOverMenu", GameStateType.GAME_OVER, null, 0f);
		// Show fires a Flash event at the same moment as its completion.
		gameOver.GetComponent<Animator>().Clip("Show", 0.35f, ("OnShowAnimationCompleted", 0.35f, null), ("Flash", 0.35f, null))
			.Clip("Hide", 0.35f, ("OnHideAnimationCompleted", 0.35f, null));
		gameOver.animatedText = FloatingText(gameOver.gameObject, "GameOverText", "GAME OVER");
		gameOver.doubleCoinsButton = Button(gameOver.gameObject, "DoubleCoins", gameOver.OnDoubleCoinsButtonClick);
		gameOver.buttons = new[] { Button(gameOver.gameObject, "Skip", gameOver.OnSkipButtonClick) };

		ContinueMenuUIController continueMenu = Menu<ContinueMenuUIController>(root, "ContinueMenu", GameStateType.CONTINUE_MENU);
		continueMenu.continueText = FloatingText(continueMenu.gameObject, "ContinueText", "CONTINUE?");
		Button(continueMenu.gameObject, "Continue", continueMenu.OnContinueButtonClick);
		Button(continueMenu.gameObject, "Quit", continueMenu.OnQuitButtonClick);

		GiftMenuUIController gift = Menu<GiftMenuUIController>(root, "GiftMenu", GameStateType.GIFT_MENU);
		// Open lasts 1 second and then raises GoToGiftScreen.
		gift.GetComponent<Animator>().Clip("Open", 1f, ("GoToGiftScreen", 1f, null));
		Button(gift.gameObject, "Accept", gift.OnAcceptButtonClick);
		Button(gift.gameObject, "Skip", gift.OnSkipButtonClick);

		GiftAnimationUIController giftAnimation = Menu<GiftAnimationUIController>(root, "GiftAnimation", GameStateType.NONE, null, 0f);
		// In Show, the start sound plays at 0, completion and the happy sound at 0.35, the
		// explosion and the open event at 1.2, and the clip ends at 1.5.
		giftAnimation.GetComponent<Animator>()
			.Clip("Show", 1.5f, ("OnSoundStartEvent", 0f, null), ("OnShowAnimationCompleted", 0.35f, null), ("OnSoundHappyEvent", 0.35f, null),
				("OnSoundExplosionEvent", 1.2f, null), ("OnOpenAnimationEvent", 1.2f, null))
			.Clip("Hide", 0.35f, ("OnHideAnimationCompleted", 0.35f, null));
		giftAnimation.coinsPopup = CoinsPopup(root);
		manager.giftAnimationMenu = giftAnimation;

		// The tournament is built before the skins menu because SkinsMenu stores a reference to
		// it.
		TournamentUIController tournament = Tournament(root);
		SkinMenuUIController skins = SkinsMenu(root, tournament, loading, multiplier);

		GiftScreenUIController roulette = Menu<GiftScreenUIController>(root, "GiftScreen", GameStateType.GIFT_SCREEN);
		roulette.gameObject.AddComponent<AnimatedChildren>();
		roulette.GetComponent<Animator>().Clip(1, "ShowSpin", 0.35f, ("ShowChild", 0f, "Spin"), ("OnShowSpinCompleted", 0.35f, null)).Clip(1, "HideSpin", 0.35f, ("HideChild", 0f, "Spin"));
		roulette.skinsMenu = skins;
		// The speed-up and slow-down phases count a frame a hop.
		roulette.incrementTime = roulette.decrementTime = 0.2f;
		roulette.coinsPopup = CoinsPopup(roulette.gameObject);
		roulette.spinButton = Button(roulette.gameObject, "Spin", roulette.OnSpinButtonClick);
		roulette.quitButton = Button(roulette.gameObject, "Quit", roulette.OnQuitButonClick);
		// There are eight prizes, and the panels follow this order: 25, 50, try again, 100, skin,
		// 200, 150, try again.
		var prizes = new[] { (RoulettePrizeType.COINS, 25), (RoulettePrizeType.COINS, 50), (RoulettePrizeType.TRY_AGAIN, 0), (RoulettePrizeType.COINS, 100),
			(RoulettePrizeType.SKIN, 0), (RoulettePrizeType.COINS, 200), (RoulettePrizeType.COINS, 150), (RoulettePrizeType.TRY_AGAIN, 0) };
		roulette.prizePanels = Array.ConvertAll(prizes, p =>
		{
			// Panel names join the type and amount, for example "PrizeCOINS25" or
			// "PrizeTRY_AGAIN0".
			RoulettePrizeScript panel = Add<RoulettePrizeScript>(roulette.gameObject, "Prize" + p.Item1 + p.Item2);
			panel.prize = new RoulettePrize { type = p.Item1, amount = p.Item2 };
			// Only SKIN and TRY_AGAIN prizes get text labels; coin panels receive none, so the
			// label chosen for them is never used.
			string label = p.Item1 == RoulettePrizeType.SKIN ? "SKIN" : "TRY AGAIN";
			if (p.Item1 != RoulettePrizeType.COINS)
			{
				panel.text = Label(panel.gameObject, "text", label);
				panel.hightlightText = Label(panel.gameObject, "hightlightText", label);
			}
			return panel;
		});
		// Unused by the code: kept hidden.
		roulette.tryAgainButton = Add<Button>(Go("Unused", roulette.gameObject), "TryAgain");
		roulette.duplicateButton = Add<Button>(roulette.tryAgainButton.transform.parent.gameObject, "Duplicate");
		roulette.tryAgainButton.transform.parent.gameObject.SetActive(false);
	}

	/// <summary>
	/// The popup starts inactive.
	/// </summary>
	static CoinsPopupController CoinsPopup(GameObject parent)
	{
		CoinsPopupController popup = Add<CoinsPopupController>(parent, "CoinsPopup");
		popup.gameObject.SetActive(false);
		return popup;
	}

	static FloatingTextScript FloatingText(GameObject parent, string name, string text)
	{
		FloatingTextScript floating = Add<FloatingTextScript>(parent, name);
		floating.text = text;
		// Each floating text builds its own "Letter" prefab, which carries an Animator and a Text
		// component.
		GameObject letter = Prefab("Letter");
		letter.AddComponent<Animator>();
		letter.AddComponent<Text>();
		floating.letterPrefab = letter;
		return floating;
	}
}
