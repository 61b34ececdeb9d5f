/*
 * Builds the skin roster and the skins menu in code. Skins creates the skins manager and its
 * configuration manager with default platform sprites and accessories. It then adds nine Skin
 * components under one container and registers a configuration asset for every skin except the
 * random pick. SkinsMenu assembles the skins screen: its animation clips, slider, requirement
 * labels, skin action buttons, a bar of gift, roulette, coins, tournament and store buttons, and
 * tutorials aimed at some of those buttons. Each helper builds one piece and returns it, so the
 * caller can store it in the field its controller reads. The tournament, loading and multiplier
 * controllers must already exist, because the menu keeps references to them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// The skins, children of the manager's container in slider order: the random pick, the basic
	/// ones, and one for each unlock rule; each but the random pick has its configuration asset.
	/// A skin's model is a GAF clip with the sequences that the slider and the player's movement play.
	/// </summary>
	static void Skins()
	{
		GameObject root = Root("SkinsManager");
		SkinsManager manager = root.AddComponent<SkinsManager>();
		SkinConfigurationManager configurations = root.AddComponent<SkinConfigurationManager>();
		configurations.basePath = "SkinConfigurations";
		// Platform sprites are loaded for sizes 2 through 5, so index 0 holds
		// "Platforms/Platform2" and index 3 holds "Platforms/Platform5".
		configurations.defaultSprites = new SkinSpritesConfiguration { platformsBySize = Array.ConvertAll(new[] { 2, 3, 4, 5 }, n => Resources.Load<Sprite>("Platforms/Platform" + n)) };
		configurations.defaultAccessories = new[] { new SkinCharacterAccessoryConfiguration { prefabs = new[] { Prefab("Hat"), Prefab("Flag") } } };
		GameObject container = Go("Skins", root);
		manager.skinsContainer = container.transform;
		// Each id matches the skin's position in this array and in the container, from 0 to 8.
		// Each lambda runs after Skin's shared setup, so only the unlock rule differs between
		// entries.
		Skin[] skins =
		{
			Skin(container, 0, "SKIN_RANDOM", s => { s.locked = false; s.isRandom = true; }),
			Skin(container, 1, "SKIN_SCALONI", s => { s.locked = false; s.basicSkin = true; }),
			Skin(container, 2, "SKIN_ESTI", s => { s.locked = false; s.basicSkin = true; }),
			Skin(container, 3, "SKIN_RUNNER", s => s.scoreToUnlock = 5),
			Skin(container, 4, "SKIN_VETERAN", s => s.totalScoreToUnlock = 500),
			Skin(container, 5, "SKIN_FACEBOOK", s => s.isFacebook = true),
			Skin(container, 6, "SKIN_JIMMY", s => { s.isGift = true; s.isFirstRandom = true; }),
			Skin(container, 7, "SKIN_JESUS", s => s.isGift = true),
			Skin(container, 8, "SKIN_FATMAN", s => s.scoreToUnlock = 50),
		};
		// The random pick is filtered out, so nine skins yield eight paths. Each asset is
		// registered under basePath plus the key, for example "SkinConfigurations/SKIN_ESTI". The
		// path entry keeps only the key, which is the same string that was appended to basePath.
		configurations.configurationPaths = Array.ConvertAll(Array.FindAll(skins, s => !s.isRandom), s =>
		{
			SkinConfigurationData data = ScriptableObject.CreateInstance<SkinConfigurationData>();
			data.skinKey = s.nameKey;
			// The background configuration carries the same key as the data asset that holds it.
			data.background = new SkinBackgroundConfiguration { skinKey = s.nameKey };
			Engine.RegisterResource(configurations.basePath + "/" + s.nameKey, data);
			return new SkinConfigurationDataPath { skinKey = s.nameKey, configurationPath = s.nameKey };
		});
	}

	/// <summary>
	/// Gives a skin a material named after its key, its white sprite from "Skins/" plus the key,
	/// and a prefab with the same name. set runs last, so anything it assigns overrides the shared
	/// setup.
	/// </summary>
	static Skin Skin(GameObject container, int id, string key, Action<Skin> set)
	{
		Skin skin = Add<Skin>(container, key);
		skin.ID = id;
		skin.nameKey = key;
		skin.skinMaterial = new Material() { name = key };
		skin.whiteSprite = Resources.Load<Sprite>("Skins/" + key);
		skin.prefab = Prefab(key);
		GAF.Core.GAFMovieClip model = Add<GAF.Core.GAFMovieClip>(skin.prefab, "Model");
		// The frame ranges do not overlap: Idle spans 0–11, Up 12–17 and Down 18–23.
		model.AddSequence("Idle", 0, 11);
		model.AddSequence("Up", 12, 17);
		model.AddSequence("Down", 18, 23);
		// The slider instance component on the prefab receives the model clip it plays.
		skin.prefab.AddComponent<PrefabScaloniSliderInstance>().movieClip = model;
		set(skin);
		return skin;
	}

	static SkinMenuUIController SkinsMenu(GameObject root, TournamentUIController tournament, LoadingScreenUIController loading, CoinsMultiplierMenuUIController multiplier)
	{
		// Menu registers the default 0.35-second Show and Hide clips. The extra UI and unlock
		// clips below are added to that same animator.
		SkinMenuUIController menu = Menu<SkinMenuUIController>(root, "SkinsMenu", GameStateType.SKINS_MENU, "SkinMenuUIController");
		GameObject go = menu.gameObject;
		go.AddComponent<AnimatedChildren>();
		// UnlockByScore lasts 2 seconds. The start sound plays at 0, the flash and impact sound at
		// 0.8, the animation event at 1.0, the victory sound at 1.2, and completion is signalled
		// at 2.0.
		go.GetComponent<Animator>()
			.Clip(1, "ShowUI", 0.5f, ("ShowChild", 0f, "SkinButtons"), ("OnShowUIAnimationCompleted", 0.5f, null))
			.Clip(1, "HideUI", 0.35f, ("HideChild", 0.35f, "SkinButtons"))
			.Clip(1, "HideButtons", 0.35f, ("HideChild", 0.35f, "SkinButtons"))
			.Clip(1, "UnlockByScore", 2f, ("PlaySoundUnlockByScoreStart", 0f, null), ("OnUnlockByScoreFlashEvent", 0.8f, null), ("PlaySoundUnlockByScoreImpact", 0.8f, null),
				("OnUnlockByScoreAnimationEvent", 1f, null), ("PlaySoundUnlockByScoreVictory", 1.2f, null), ("OnUnlockByScoreAnimationCompleted", 2f, null));
		menu.tournamentView = tournament;
		menu.loadinScreen = loading;
		menu.doubleCoinsMenu = multiplier;
		// CoinsPopup returns the popup already inactive.
		menu.coinsPopup = CoinsPopup(go);

		SliderCreatorController slider = Add<SliderCreatorController>(go, "SkinsSlider");
		// Slider instances are placed under the slider's own transform.
		slider.sliderContainer = slider.transform;
		GameObject sliderPrefab = Prefab("Slider");
		SliderController sliderCtrl = sliderPrefab.AddComponent<SliderController>();
		sliderCtrl.itemsController = sliderPrefab.AddComponent<SliderItemsController>();
		sliderCtrl.itemsController.itemPrefab = SliderItemPrefab();
		slider.sliderPrefab = sliderPrefab;
		menu.sliderCreatorController = slider;

		SkinMenuRequirementsScript requirements = Add<SkinMenuRequirementsScript>(go, "Requirements");
		GameObject score = Go("ScoreRequirement", requirements.gameObject);
		// The score requirement object also parents both required-score labels.
		requirements.scoreRequirementObjects = new[] { score };
		requirements.facebookRequirementObjects = new[] { Go("FacebookRequirement", requirements.gameObject) };
		requirements.requiredScore = Label(score, "RequiredScore", "");
		requirements.requiredScoreAnim = Label(score, "RequiredScoreAnim", "");
		menu.requirementsController = requirements;
		SkinButtonsScript skinButtons = Add<SkinButtonsScript>(go, "SkinButtons");
		skinButtons.selectSkinButton = ButtonUI(skinButtons.gameObject, "Select", menu.OnSelectSkinButtonClick);
		skinButtons.buySkinButton = ButtonUI(skinButtons.gameObject, "Buy", menu.OnBuyButtonClick);
		skinButtons.facebookSkinButton = ButtonUI(skinButtons.gameObject, "Facebook", menu.OnFacebookConnectClick);
		skinButtons.getSkinButton = ButtonUI(skinButtons.gameObject, "Get", menu.OnGetButtonClick);
		skinButtons.buyPriceText = Label(skinButtons.buySkinButton.gameObject, "Price", "");
		skinButtons.skinNameText = Label(skinButtons.gameObject, "SkinName", "");
		// The panel starts hidden. ShowUI and HideUI pass the name "SkinButtons" to ShowChild and
		// HideChild, which matches this child's name.
		skinButtons.gameObject.SetActive(false);
		menu.skinButtonsPanel = skinButtons;

		GameObject bars = Go("Bars", go);
		// Settings later looks up this bars container through the canvas, so this menu has to be
		// built before Settings runs.
		menu.barsContainer = bars;
		menu.giftPanel = GiftPanel(bars, "Gift", false, menu.OnGiftButtonClick);
		// The roulette entry is a GiftPanelScript built the same way as the gift entry, with its
		// roulette flag set to true.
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

		// In Menus, root is the menus manager, so the tutorial is placed on the canvas beside the
		// manager rather than inside the skins menu.
		TutorialController tutorial = Add<TutorialController>(root.transform.parent.gameObject, "Tutorial", "Tutorial");
		tutorial.gameObject.AddComponent<CanvasGroup>();
		tutorial.giftButtonTutorial = Tutorial(tutorial.gameObject, "GiftButtonTutorial", menu.giftPanel.transform);
		tutorial.rouletteButtonTutorial = Tutorial(tutorial.gameObject, "RouletteButtonTutorial", menu.rouletteButton.transform);
		// A null target leaves handPosition null, and no tutorial element is added.
		tutorial.rouletteSpinTutorial = Tutorial(tutorial.gameObject, "RouletteSpinTutorial", null);
		return menu;
	}

	/// <summary>
	/// A skin's slot in the slider. Its Trance (get) and UnlockRandom clips show the skin alone,
	/// flash it white, and end by handing back to the slider.
	/// </summary>
	static GameObject SliderItemPrefab()
	{
		// Both clips share the same flow: StartTrance, a fade to white, its reversal, stars
		// particles, ActivateAllItems, and finally OnTranceAnimationCompleted. UnlockRandom runs
		// 0.5 seconds longer because it shuffles sprites until 1.5 before fading.
		GameObject prefab = Prefab("SliderItem");
		ScaloniPrefabSliderItem item = prefab.AddComponent<ScaloniPrefabSliderItem>();
		item.prefabContainer = Go("Container", prefab).transform;
		item.floatingMov = item.prefabContainer.gameObject.AddComponent<FloatingMov>();
		// The fade events carry 0.5 or 0.1 as their argument. In Trance the fade starts at 0 and
		// reverts at 1.0; in UnlockRandom it starts at 1.5 and reverts at 1.6.
		prefab.AddComponent<Animator>()
			.Clip("Trance", 2f, ("PlayGetStartSound", 0f, null), ("StartTrance", 0f, null), ("FadeSkinToWhite", 0f, 0.5f), ("PlayExplosionSound", 1f, null),
				("RevertWhiteFade", 1f, 0.5f), ("PlayStarsParticles", 1f, null), ("ActivateAllItems", 1f, null), ("PlayVictorySound", 1.2f, null), ("OnTranceAnimationCompleted", 2f, null))
			.Clip("UnlockRandom", 2.5f, ("PlayStartSound", 0f, null), ("StartTrance", 0f, null), ("RandomizeWhiteSprites", 0f, null), ("StopRandomize", 1.5f, null),
				("FadeSkinToWhite", 1.5f, 0.1f), ("PlayExplosionSound", 1.5f, null), ("RevertWhiteFade", 1.6f, 0.5f), ("PlayStarsParticles", 1.6f, null),
				("ActivateAllItems", 1.6f, null), ("PlayVictorySound2", 1.8f, null), ("OnTranceAnimationCompleted", 2.5f, null));
		return prefab;
	}

	/// <summary>
	/// The target's own object receives a TutorialElementScript, so the gift and roulette buttons
	/// gain this component.
	/// </summary>
	static TutorialScript Tutorial(GameObject parent, string name, Transform target)
	{
		TutorialScript tutorial = Add<TutorialScript>(parent, name);
		tutorial.handPosition = target;
		if (target != null)
			tutorial.elements = new[] { target.gameObject.AddComponent<TutorialElementScript>() };
		return tutorial;
	}

	/// <summary>
	/// The panel, its animator and its timer label all live on the button's object.
	/// </summary>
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
		// Each of the three clips lasts 0.5 seconds and fires its completion event at its end.
		menu.gameObject.AddComponent<Animator>()
			.Clip("CloseMenu", 0.5f, ("OnHideCompleted", 0.5f, null))
			.Clip("HideOnClaim", 0.5f, ("OnHideOnClaimCompleted", 0.5f, null))
			.Clip("Show", 0.5f, ("OnShowCompleted", 0.5f, null));
		NewCoinsBarUIControllerV3 bar = Add<NewCoinsBarUIControllerV3>(menu.gameObject, "Bar");
		bar.randomSkinButton = Button(bar.gameObject, "UnlockRandom", skins.OnUnlockRandomSkinClick);
		menu.barObject = bar.gameObject;
		// The claim buttons start fully transparent and cannot be interacted with.
		menu.buttons = Add<CanvasGroup>(menu.gameObject, "ClaimButtons");
		menu.buttons.alpha = 0f;
		menu.buttons.interactable = false;
		Button(menu.buttons.gameObject, "Claim", menu.OnClaimButtonClick);
		menu.coinsController = Add<NewCoinsBarCoinsController>(menu.gameObject, "Coins");
		// Six coins are created, named Coin0 through Coin5.
		for (int i = 0; i < 6; i++)
			Add<NewCoinsBarCoinScript>(menu.coinsController.gameObject, "Coin" + i);
		return menu;
	}

	/// <summary>
	/// Wraps a plain button so the controller can reach it through ButtonUI.button.
	/// </summary>
	static ButtonUI ButtonUI(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Button button = Button(parent, name, onClick);
		ButtonUI ui = button.gameObject.AddComponent<ButtonUI>();
		ui.button = button;
		return ui;
	}
}
