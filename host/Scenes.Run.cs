using System;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static partial class Scenes
{
	const float Row = 1.5f;
	/// <summary>
	/// The height of a fire or laser beam over its row, and a fire's size: in the gap between the
	/// highest that a jump from the row below takes the player's head (1.15 over this row, the
	/// jump's peak) and the lowest that a landing on the next row takes its feet (1.55: the fall's
	/// last step, the tile's dip), so that only a jump from this row to the next meets it.
	/// </summary>
	const float Gap = 1.35f, Fire = 0.3f;
	static GameObject platform, smallPlatform, explosivePlatform, coin, rocket, balance;

	/// <summary>
	/// The endless stage: a floor at its base, the blocks of every kind the code defines (each for a
	/// window of difficulty, so they come as the block number grows), the lava, and the separators
	/// with their reward box; the balance entries go under the global's.
	/// </summary>
	static GameObject StagePrefab(Global global)
	{
		balance = global.gameBalance.gameObject;
		platform = Tile<PlatformScript>("Platform", 1.4f).gameObject;
		smallPlatform = Tile<PlatformScript>("SmallPlatform", 0.9f).gameObject;
		PlatformExplosiveScript reaper = Tile<PlatformExplosiveScript>("ExplosivePlatform", 1.4f);
		reaper.reaperAnimator = reaper.gameObject.AddComponent<Animator>();
		explosivePlatform = reaper.gameObject;
		global.coinPrefab = coin = Pickup("Coin", CollectableType.COIN);
		global.rocketPrefab = rocket = Pickup("Rocket", CollectableType.BONUS_BOX);

		GameObject root = Prefab("Stage");
		// First, so that its Start sets the lava at the base before the stage's Start starts a block.
		StageBlocksController blocks = root.AddComponent<StageBlocksController>();
		StageScaloni stage = root.AddComponent<StageScaloni>();
		stage.stageScaloniController = blocks;
		blocks.autoStart = false;
		blocks.randomize = true;
		LavaController lava = Add<LavaController>(root, "Lava");
		lava.straightMov = lava.gameObject.AddComponent<StraightMov2>();
		lava.straightMov.speed = 0f;
		lava.defaultYOffset = -2.5f;
		lava.maxYDistance = 6f;
		Box(lava.gameObject, null, 20f, 4f).offset = new Vector2(0f, -2f);
		Add<LavaMovementYScript>(lava.gameObject, "Surface");
		stage.lavaController = blocks.lavaController = lava;
		PlatformScript floor = Tile<PlatformScript>("Floor", 2f);
		floor.giveScoreOnJump = false;
		floor.transform.SetParent(root.transform, false);
		stage.separatorPlatform = Separator();

		GameObject rows = Prefab("Rows");
		rows.AddComponent<LeftToRightBlockPrefabScript>();
		GameObject inline = Prefab("InlineRows");
		inline.AddComponent<InlineBlockPrefabScript>();
		GameObject fireJump = Prefab("FireJumpRows");
		fireJump.AddComponent<FireJumpBlockPrefabScript>();
		TwoPathsBlockPrefabScript twoPaths = Prefab("TwoPaths").AddComponent<TwoPathsBlockPrefabScript>();
		twoPaths.count = 3;
		twoPaths.distanceBetweenBlocks = Row;
		twoPaths.blockPrefab = TwoPathsRow();

		blocks.blocks = new StageBlock[]
		{
			Rows("Steps", rows, StepsRow(), 4, 0, 1, 1),
			Rows("Line", rows, Instance<PlatformLineBlockInstanceScript>("LineRow", 2.5f, 2f).gameObject, 4, 1, 3, 2, c => c.speedMultiplier = new[] { 1f, 1f, 1.2f }),
			Block<StageBlockPrefab>("TwoPaths", twoPaths.gameObject, 1, 3, 3),
			Rows("Random", rows, RandomRow(), 4, 1, 3, 4),
			Rows("Rockets", rows, RocketsRow(), 3, 2, 4, 5),
			Rows("Inline", inline, Instance<BlockInstanceScript>("InlineRow", 2f, 1.8f, c => c.stopMovementOnLeaves = true).gameObject, 4, 2, 4, 6),
			Rows("Fires", rows, FiresRow(), 4, 2, 5, 7, c => c.blocksWithoutDeath = new[] { 2 }),
			Rows("FiresInTheMiddle", rows, FiresMiddleRow(), 3, 2, 5, 8, c => c.delay = new[] { 0.4f }),
			Spawner(),
			Rows("Traps", rows, TrapsRow(), 3, 3, 6, 10, c => c.movementTimeMultiplier = new[] { 1f, 1f, 1f, 1f, 0.8f }),
			Rows("Lasers", rows, LasersRow(), 3, 3, 6, 11, c => c.delay = new[] { 1f }),
			Rows("Circular", rows, CircularRow(), 3, 4, 7, 12, c => c.delay = new[] { 0.5f }),
			Rows("Fast", rows, FastRow(), 3, 4, 7, 13),
			Rows("Explosives", rows, ExplosivesRow(), 3, 5, 0, 14, c => c.deathCount = new[] { 1 }),
			Rows("FiresRotation", rows, RingRow<FiresRotationBlockInstanceScript>("FiresRotationRow"), 3, 5, 0, 15, c => c.deathCount = new[] { 1, 1, 1, 1, 1, 1, 2 }),
			Rows("SuperJump", fireJump, RingRow<SuperJumpFiresBlockInstanceScript>("SuperJumpRow"), 2, 6, 0, 16, c => c.deathCount = new[] { 2 }, 2f),
			Block<StageBlockPrefab>("Moving", MovingRows(), 3, 7, 17, c => c.speedMultiplier = new[] { 1f, 1f, 1f, 1f, 1.2f, 1.4f }),
		};
		SkinStageLogic();
		return root;
	}

	/// <summary>
	/// The stage logic of the skins that have their own, on their configuration assets: Jesus's
	/// angels up each block (laid with the separator before it) and at its parties; Jimmy's wall,
	/// neons and windows (as its floor's), made as each block starts; Fatman's party of fans with
	/// the skin's accessories, whose lights turn on when it plays.
	/// </summary>
	static void SkinStageLogic()
	{
		JesusAngelScript angel = Prefab("Angel").AddComponent<JesusAngelScript>();
		angel.characterSprites = new[] { Resources.Load<Sprite>("Skins/Angel1"), Resources.Load<Sprite>("Skins/Angel2") };
		JesusStageBlockCustomLogic angels = Prefab("JesusBlockLogic").AddComponent<JesusStageBlockCustomLogic>();
		JesusPartyController party = Prefab("JesusParty").AddComponent<JesusPartyController>();
		angels.angelPrefab = party.angelPrefab = angel.gameObject;
		SkinConfigurationData jesus = Resources.Load<SkinConfigurationData>("SkinConfigurations/SKIN_JESUS");
		jesus.background.stageBlockCustomLogicPrefab = angels.gameObject;
		jesus.party = new SkinPartyConfiguration { partyPrefabs = new[] { party.gameObject } };

		JimmyStageBlockCustomLogic walls = Prefab("JimmyBlockLogic").AddComponent<JimmyStageBlockCustomLogic>();
		walls.wallSprites = new[] { Resources.Load<Sprite>("Skins/JimmyWall") };
		walls.windowSprites = new[] { Resources.Load<Sprite>("Skins/JimmyWindows1"), Resources.Load<Sprite>("Skins/JimmyWindows2") };
		Add<JimmyBackgroundFloorScript>(walls.gameObject, "Floor").windowSprites = walls.windowSprites;
		walls.neonPrefabs = new[] { Prefab("Neon").AddComponent<JimmyNeonScript>().gameObject };
		walls.topElements = new[] { Go("Top", walls.gameObject) };
		walls.bottomElements = new[] { Go("Bottom", walls.gameObject) };
		SkinConfigurationData jimmy = Resources.Load<SkinConfigurationData>("SkinConfigurations/SKIN_JIMMY");
		jimmy.background.stageBlockCustomLogicPrefab = walls.gameObject;
		jimmy.background.customLogicOnBlockStart = true;

		FatmanPartyController fatman = Prefab("FatmanParty").AddComponent<FatmanPartyController>();
		fatman.lightContainer = Go("Lights", fatman.gameObject);
		fatman.lightsAnimators = Array.ConvertAll(new[] { -1f, 1f }, x =>
		{
			GameObject light = At(fatman.lightContainer, "Light", x, 3f);
			light.AddComponent<AnimatedChildren>();
			Go("Glow", light).SetActive(false);
			return light.AddComponent<Animator>().Clip("TurnOn", 0.3f, ("ShowChild", 0f, "Glow"));
		});
		GameObject fans = Go("Fans", fatman.gameObject);
		GameObject fan = Prefab("Fan");
		fan.AddComponent<PartyCharacterScript>();
		fatman.items = new[] { new PartyItem { key = "Characters", prefabs = new[] { fan },
			positionLists = new System.Collections.Generic.List<PartyItemPositions> { new PartyItemPositions { positions = Array.ConvertAll(new[] { -1.5f, 1.5f }, x => At(fans, "Spot", x, 0.3f).transform) } } } };
		SkinConfigurationData fatmanConfiguration = Resources.Load<SkinConfigurationData>("SkinConfigurations/SKIN_FATMAN");
		fatmanConfiguration.party = new SkinPartyConfiguration { partyPrefabs = new[] { fatman.gameObject } };
		fatmanConfiguration.accessories = new SkinCharacterAccessoryConfiguration { skinKey = "SKIN_FATMAN", types = new System.Collections.Generic.List<PartyType>(), prefabs = new[] { Prefab("Scarf") } };
	}

	/// <summary>
	/// A tile of the given width: its sprite, and under it the Ground trigger that the player
	/// lands on.
	/// </summary>
	static T Tile<T>(string name, float width) where T : PlatformScript
	{
		GameObject go = Prefab(name);
		T tile = go.AddComponent<T>();
		tile.container = go;
		tile.mainSprite = Add<SpriteRenderer>(go, "Sprite");
		tile.mainSprite.size = new Vector2(width, 0.3f);
		tile.model = tile.mainSprite.gameObject;
		Box(Go("Ground", go), "Ground", width, 0.3f);
		return tile;
	}

	static BoxCollider2D Box(GameObject go, string layer, float width, float height)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.isTrigger = true;
		box.size = new Vector2(width, height);
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		return box;
	}

	static GameObject Box(GameObject parent, string name, string layer, float x, float y, float size)
	{
		GameObject go = At(parent, name, x, y);
		Box(go, layer, size, size);
		return go;
	}

	/// <summary>
	/// Marks a fire, trap or laser beam as deadly to the touch (PlayerCollisionsHandler).
	/// </summary>
	static GameObject Deadly(GameObject go)
	{
		go.tag = "Death";
		return go;
	}

	static GameObject At(GameObject parent, string name, float x, float y)
	{
		GameObject go = Go(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// A coin or bonus box: taken on touch; it falls when its mover is on (the jetpack's rain).
	/// </summary>
	static GameObject Pickup(string name, CollectableType type)
	{
		GameObject go = Prefab(name);
		Collectable pickup = go.AddComponent<Collectable>();
		pickup.type = type;
		pickup.scoreBonus = 1;
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		StraightMov2 fall = go.AddComponent<StraightMov2>();
		fall.direction = Vector3.down;
		fall.speed = 3f;
		fall.enabled = false;
		return go;
	}

	static GameObject Place(GameObject prefab, GameObject parent, float x, float y)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab, parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	/// <summary>
	/// The separator: a party tile with the reward box above it, on the Obstacles layer so a jump
	/// into it stops short. Its Hit clip reports the hit at its end.
	/// </summary>
	static GameObject Separator()
	{
		PlatformScript tile = Tile<PlatformScript>("Separator", 2f);
		tile.centerPlayer = tile.isParty = true;
		PartySeparatorScript party = tile.gameObject.AddComponent<PartySeparatorScript>();
		party.platformScript = tile;
		party.partyController = Add<PartyController>(tile.gameObject, "Party");
		party.rewardBoxContainer = Go("RewardBox", tile.gameObject);
		party.rewardBoxContainer.transform.localPosition = new Vector3(0f, 1.9f, 0f);
		GameObject box = Prefab("RewardBoxPrefab");
		box.AddComponent<Animator>().Clip("Hit", 0.2f, ("OnHitAnimationEvent", 0.2f, null));
		box.AddComponent<RewardsBoxController>().texts = new[] { Add<TextMesh>(box, "Number") };
		Box(box, "Obstacles", 1f, 0.6f);
		party.rewardBoxPrefab = box;
		return tile.gameObject;
	}

	/// <summary>
	/// A platform mover: its platform runs between -range and range (at speed units a second,
	/// stands still with range 0).
	/// </summary>
	static PlatformController Mover(GameObject parent, float speed, float range)
	{
		PlatformController mover = Add<PlatformController>(parent, "Mover");
		mover.platformPrefab = platform;
		mover.speed = speed;
		mover.startPosition = Go("Start", mover.gameObject).transform;
		mover.startPosition.localPosition = new Vector3(-range, 0f, 0f);
		mover.endPosition = Go("End", mover.gameObject).transform;
		mover.endPosition.localPosition = new Vector3(range, 0f, 0f);
		mover.autoStart = range > 0f;
		return mover;
	}

	static T Instance<T>(string name, float speed, float range, Action<PlatformController> set = null) where T : BlockInstanceScript
	{
		T row = Prefab(name).AddComponent<T>();
		row.platformController = Mover(row.gameObject, speed, range);
		set?.Invoke(row.platformController);
		return row;
	}

	/// <summary>
	/// Three rows of moving platforms laid in the block itself, whose speed configurator sets their
	/// speed multiplier by difficulty.
	/// </summary>
	static GameObject MovingRows()
	{
		BlockPrefabScript block = Prefab("MovingRows").AddComponent<BlockPrefabScript>();
		block.endPosition = At(block.gameObject, "End", 0f, 3 * Row).transform;
		block.speedBlockConfigurator = block.gameObject.AddComponent<SpeedBlockConfigurator>();
		block.speedBlockConfigurator.platforms = Array.ConvertAll(new[] { 0, 1, 2 }, i =>
		{
			PlatformController mover = Mover(block.gameObject, 1.5f, 1.5f);
			mover.transform.localPosition = new Vector3(0f, i * Row, 0f);
			return mover;
		});
		return block.gameObject;
	}

	static GameObject StepsRow()
	{
		GameObject row = Instance<BlockInstanceScript>("StepsRow", 0f, 0f).gameObject;
		Place(coin, row, 0f, 0.9f);
		return row;
	}

	static GameObject RocketsRow()
	{
		GameObject row = Instance<BlockInstanceScript>("RocketsRow", 0.8f, 0.4f).gameObject;
		Place(rocket, row, 0f, 0.9f);
		return row;
	}

	static GameObject TwoPathsRow()
	{
		TwoPathsBlockInstanceScript row = Instance<TwoPathsBlockInstanceScript>("TwoPathsRow", 2f, 1.8f);
		row.coinLeft = Place(coin, row.gameObject, -1.5f, 0.9f);
		row.coinRight = Place(coin, row.gameObject, 1.5f, 0.9f);
		return row.gameObject;
	}

	static GameObject RandomRow()
	{
		PlatformsLineRandomBlock row = Prefab("RandomRow").AddComponent<PlatformsLineRandomBlock>();
		row.platformsController = new[] { Mover(row.gameObject, 2f, 2f) };
		row.platformPrefabs = new[] { platform, smallPlatform };
		row.maxCounts = new[] { 0, 2 };
		row.spawnCoins = new[] { true, false };
		row.speedMultiplierByDifficulty = new[] { 1f, 1.2f };
		return row.gameObject;
	}

	static GameObject FastRow()
	{
		FastPlatformsInstanceScript row = Instance<FastPlatformsInstanceScript>("FastRow", 4f, 2f);
		row.maxDelay = 1f;
		return row.gameObject;
	}

	/// <summary>
	/// A fire moving across the way up from the row, in the gap under the next row: a jump from the
	/// row meets it, the player standing on or landing on either row does not.
	/// </summary>
	static GameObject FiresRow()
	{
		FiresBlockInstanceScript row = Instance<FiresBlockInstanceScript>("FiresRow", 0f, 0f);
		row.deathMov = Deadly(Box(row.gameObject, "Fire", "Obstacles", 0f, Gap, Fire)).AddComponent<FloatingMov>();
		row.deathMov.direction = Vector3.right;
		row.deathMov.maxMovement = 1.5f;
		row.deathMov.speed = 1.5f;
		return row.gameObject;
	}

	static GameObject FiresMiddleRow()
	{
		FiresInTheMiddleBlockInstanceScript row = Instance<FiresInTheMiddleBlockInstanceScript>("FiresInTheMiddleRow", 2f, 1.8f);
		row.death = Deadly(Box(row.gameObject, "Fire", "Obstacles", 0f, Gap, Fire));
		return row.gameObject;
	}

	static GameObject TrapsRow()
	{
		TrapBlockInstanceScript row = Instance<TrapBlockInstanceScript>("TrapsRow", 0f, 0f);
		row.traps = Array.ConvertAll(new[] { -1f, 1f }, side =>
		{
			TrapController trap = Deadly(Box(row.gameObject, "Trap", "Obstacles", 2.5f * side, 0.4f, 0.6f)).AddComponent<TrapController>();
			trap.finalPosition = Go("Closed", row.gameObject).transform;
			trap.finalPosition.localPosition = new Vector3(0.35f * side, 0.4f, 0f);
			trap.delay = 0.5f;
			return trap;
		});
		return row.gameObject;
	}

	/// <summary>
	/// A laser across the way up, in the gap under the next row: its beam is on only in the Active
	/// state.
	/// </summary>
	static GameObject LasersRow()
	{
		LasersBlockInstanceScript row = Instance<LasersBlockInstanceScript>("LasersRow", 0f, 0f);
		GameObject laser = Go("Laser", row.gameObject);
		laser.AddComponent<AnimatedChildren>();
		row.laser = laser.AddComponent<LaserOfDeathController>();
		row.laser.animator = laser.AddComponent<Animator>().Clip("Idle", 0.1f, ("HideChild", 0f, "Beam")).Clip("Load", 0.1f).Clip("Active", 0.1f, ("ShowChild", 0f, "Beam"));
		Deadly(Box(Go("Beam", laser), "Obstacles", 6f, 0.2f).gameObject).transform.localPosition = new Vector3(0f, Gap, 0f);
		return row.gameObject;
	}

	static GameObject CircularRow()
	{
		CircularBlockInstanceScript row = Prefab("CircularRow").AddComponent<CircularBlockInstanceScript>();
		PlatformController mover = Mover(row.gameObject, 0.3f, 0f);
		CircularPlatformMovementScript circle = mover.gameObject.AddComponent<CircularPlatformMovementScript>();
		circle.radius = 0.7f;
		mover.autoStart = true;
		row.platformsController = new[] { mover };
		row.circularMovements = new System.Collections.Generic.List<CircularPlatformMovementScript> { circle };
		return row.gameObject;
	}

	/// <summary>
	/// Two platforms that run side by side; the balance says how many of them are explosive.
	/// </summary>
	static GameObject ExplosivesRow()
	{
		PlatformsExplosivesBlockInstance row = Prefab("ExplosivesRow").AddComponent<PlatformsExplosivesBlockInstance>();
		row.platformsController = Array.ConvertAll(new[] { -1f, 1f }, side =>
		{
			PlatformController mover = Mover(row.gameObject, 2f, 1.5f);
			mover.transform.localPosition = new Vector3(side, 0f, 0f);
			return mover;
		});
		row.platformSafePrefab = platform;
		row.platformExplosivePrefab = explosivePlatform;
		return row.gameObject;
	}

	/// <summary>
	/// A ring of fires turning around the player standing on a platform that stands still.
	/// </summary>
	static GameObject RingRow<T>(string name) where T : BlockInstanceScript
	{
		T row = Instance<T>(name, 0f, 0f);
		RotationScript ring = Go("Ring", row.gameObject).AddComponent<RotationScript>();
		ring.transform.localPosition = new Vector3(0f, 0.4f, 0f);
		GameObject[] fires = Array.ConvertAll(new[] { 0, 1, 2 }, i => Deadly(Box(ring.gameObject, "Fire", "Obstacles", 0f, 0f, 0.4f)));
		if (row is FiresRotationBlockInstanceScript rotation)
		{
			rotation.rotationScript = ring;
			rotation.fires = fires;
			rotation.radius = 0.85f;
		}
		else if (row is SuperJumpFiresBlockInstanceScript superJump)
		{
			superJump.deathMov = ring;
			superJump.fires = fires;
			superJump.radius = 0.85f;
		}
		return row.gameObject;
	}

	/// <summary>
	/// A stage block with its balance entry (same key as its name), for difficulties min to max (0:
	/// no bound).
	/// </summary>
	static T Block<T>(string name, GameObject blockPrefab, int min, int max, int group, Action<GameBalanceConfiguration> set = null) where T : StageBlock
	{
		T block = Prefab(name + "Block").AddComponent<T>();
		block.blockName = block.configurationKey = name;
		block.group = group;
		block.lavaSpeed = 0.3f;
		block.maxYOffset = Row;
		if (block is StageBlockPrefab prefab)
		{
			prefab.blockPrefab = blockPrefab;
			prefab.distanceBetweenBlocks = Row;
		}
		GameBalanceConfiguration config = Add<GameBalanceConfiguration>(balance, name);
		config.key = name;
		config.minDifficulty = min;
		config.maxDifficulty = max;
		set?.Invoke(config);
		return block;
	}

	static LeftToRightStageBlockPrefab Rows(string name, GameObject blockPrefab, GameObject row, int count, int min, int max, int group, Action<GameBalanceConfiguration> set = null, float jump = 1f)
	{
		LeftToRightStageBlockPrefab block = Block<LeftToRightStageBlockPrefab>(name, blockPrefab, min, max, group, set);
		block.childBlockPrefab = row;
		block.childBlockCount = count;
		block.jumpMultiplier = jump;
		block.distanceBetweenBlocks *= jump;
		return block;
	}

	/// <summary>
	/// Platforms laid by two spawn modes, one after the other, alternating sides.
	/// </summary>
	static StageBlock Spawner()
	{
		StageBlockPlatformSpawnerNew block = Block<StageBlockPlatformSpawnerNew>("Spawner", null, 2, 6, 9);
		block.minYOffset = Row;
		block.separatorTile = platform;
		block.modes = Array.ConvertAll(new[] { 2, 3 }, n =>
		{
			ZoiTileSpawnerPlatformsNew mode = Add<ZoiTileSpawnerPlatformsNew>(block.gameObject, "Mode");
			mode.tilesPerImplementation = mode.tilesPerDirection = n;
			PlatformController spawned = Mover(Prefab("SpawnedPlatform"), 0f, 1.5f);
			spawned.platformPrefab = n == 2 ? LightTile() : platform;
			mode.prefabToSpawn = spawned.gameObject;
			mode.delaysToSpawn = new[] { 0.3f };
			return (ZoiTileSpawnerImplementation)mode;
		});
		return block;
	}

	/// <summary>
	/// A spawner's tile whose light turns on when the player lands on it.
	/// </summary>
	static GameObject LightTile()
	{
		PlatformScript tile = Tile<PlatformScript>("LightPlatform", 1.4f);
		GameObject light = Go("Light", tile.gameObject);
		light.SetActive(false);
		tile.gameObject.AddComponent<OnPlatformJumpOnEvent>().activateThese = new[] { light };
		return tile.gameObject;
	}

	/// <summary>
	/// The stage's background: clouds passing by the camera, and a skyline that the culling shows
	/// near the ground only, one of its buildings left out at random.
	/// </summary>
	static BackgroundScript Background(GameObject parent)
	{
		BackgroundScript background = Add<BackgroundScript>(parent, "Background");
		CloudsSpawnerScript clouds = Add<CloudsSpawnerScript>(background.gameObject, "Clouds");
		clouds.prefabs = new[] { Prefab("Cloud") };
		clouds.parent = clouds.transform;
		GameObject skyline = Go("Skyline", background.gameObject);
		RandomDisableObjects buildings = skyline.AddComponent<RandomDisableObjects>();
		buildings.objects = Array.ConvertAll(new[] { -1.5f, 0f, 1.5f }, x => At(skyline, "Building", x, 1f));
		buildings.maxDisabledCount = 1;
		ParallaxObjectCulling culling = Add<ParallaxObjectCulling>(background.gameObject, "Culling");
		culling.target = skyline;
		culling.maxY = 15f;
		return background;
	}

	static GameObject PlayerPrefab()
	{
		GameObject player = Prefab("Player");
		player.layer = LayerMask.NameToLayer("Player");
		player.AddComponent<Rigidbody2D>().isKinematic = true;
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		ExplosionController explosion = player.AddComponent<ExplosionController>();
		explosion.explosionPrefab = Prefab("Explosion").transform;
		explosion.newDeathClipPrefab = Prefab("DeathClip");
		explosion.newDeathClipPrefab.AddComponent<Destroyer>();
		player.AddComponent<HealthScript>().explosion = explosion;
		ScaloniMovementController movement = player.AddComponent<ScaloniMovementController>();
		movement.jumpDistance = 2f;
		movement.jumpParticlePrefab = Prefab("JumpEffect");
		GAF.Core.GAFMovieClip puff = Add<GAF.Core.GAFMovieClip>(movement.jumpParticlePrefab, "Puff");
		puff.AddSequence("Puff", 0, 8);
		puff.setSequence("Puff", true);
		movement.jumpParticlePrefab.AddComponent<ScaloniOneShotMovieclip>();
		ScaloniJetpackMovementScript jetpack = player.AddComponent<ScaloniJetpackMovementScript>();
		jetpack.enabled = false;
		jetpack.paused = true;
		player.AddComponent<PlayerCollisionsHandler>();
		player.AddComponent<PlayerInstanceController>();
		return player;
	}

	static void Hud(GameObject canvas)
	{
		JetpackController jetpack = Root("Jetpack").AddComponent<JetpackController>();
		jetpack.cam = Camera.main;
		Root("Combo").AddComponent<ComboController>().scoreIncrement = 0.6f;
		HudUIController hud = Menu<HudUIController>(canvas, "HUD", GameStateType.PLAYING);
		GameObject go = hud.gameObject;
		hud.scoreText = Label(go, "Score", "0");
		hud.stageText = Label(go, "Stage", "");
		hud.multiplierText = Label(go, "Multiplier", "");
		hud.bonusBoxes = Add<HUDBonusBoxesScript>(go, "BonusBoxes");
		hud.bonusBoxes.boxes = new[] { Add<Image>(hud.bonusBoxes.gameObject, "Box1"), Add<Image>(hud.bonusBoxes.gameObject, "Box2"), Add<Image>(hud.bonusBoxes.gameObject, "Box3") };
		hud.livesScores = Add<LivesScoresUIController>(go, "LivesScores");
		GameObject item = Prefab("LivesScoresItem");
		item.AddComponent<Animator>().Clip("Hide", 0.3f, ("OnHideCompleted", 0.3f, null)).Clip("Complete", 1f, ("OnHideCompleted", 1f, null));
		LivesScoresItemUIScript rival = item.AddComponent<LivesScoresItemUIScript>();
		rival.nameText = Label(item, "RivalName", "");
		rival.scoreText = Label(item, "RivalScore", "");
		hud.livesScores.scoreItemPrefab = item;
		PauseUIController pause = Add<PauseUIController>(canvas, "Pause");
		pause.gameObject.AddComponent<CanvasGroup>();
		pause.gameObject.AddComponent<AnimatedChildren>();
		pause.animator = pause.gameObject.AddComponent<Animator>().Clip("ShowPause", 0.35f, ("HideChild", 0f, "Countdown")).Clip("Countdown", 0.4f, ("ShowChild", 0f, "Countdown"));
		pause.pauseText = FloatingText(pause.gameObject, "PauseText", "PAUSE");
		pause.countdownText = Label(pause.gameObject, "Countdown", "");
		Button(pause.gameObject, "Resume", () => pause.Hide(null));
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
