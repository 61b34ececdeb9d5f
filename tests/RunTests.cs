/*
 * Plays runs of the game through TestGame and reads the live scene: the player's transform, the
 * current stage cast to StageScaloni, and Engine.AllObjects for platforms and fires. Helpers pick
 * a debug block by index before the Skip click, time taps by watching how the platform above
 * moves, and get the player killed by jumping off a moving platform that will have moved on. The
 * tests then check score, coins, bonus boxes, completed blocks, states, and the effects of pause,
 * continue, skins and balance settings.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 3 to 6: a run (jumps, blocks, score, coins, bonus boxes), the tutorial, death and
/// continue, pause.
/// </summary>
public class RunTests
{
	/// <summary>
	/// Block indexes that are handed to StageController.DebugBlock so that a run starts on that
	/// block.
	/// </summary>
	const int TwoPaths = 2, Rockets = 4, Fires = 6, Spawner = 8, Lasers = 10, Circular = 11, Explosives = 13;

	static Transform Player => PlayerController.Instance.GetPlayerInstance().transform;

	static StageScaloni Stage => (StageScaloni)StageController.Instance.CurrentStage;

	/// <summary>
	/// The x of the nearest platform above the player.
	/// </summary>
	static float Above()
	{
		// Platforms must be at least half a unit above the player's position, which leaves out the
		// platform the player stands on.
		float y = Player.position.y + 0.5f;
		// Platforms are the objects on the Ground layer, and the next one is the one whose
		// collider center is lowest above that height. First throws when there is none.
		return Engine.AllObjects.Where(g => g.layer == LayerMask.NameToLayer("Ground")).Select(g => g.GetComponent<BoxCollider2D>().bounds.center)
			.Where(c => c.y > y).OrderBy(c => c.y).First().x;
	}

	/// <summary>
	/// Taps when, judging by how the platform above moves, it will be under the player at the
	/// landing.
	/// </summary>
	static void Jump()
	{
		for (int i = 0; i < 200; i++)
		{
			float x0 = Above();
			TestGame.Run("wait 0.05");
			// Predicts where the platform above will be at landing: its speed, measured over 0.05
			// seconds, times 0.47 seconds of flight. For example, a move from 0.1 to 0.2 is 2
			// units per second, so the platform is expected at 0.2 + 0.94 = 1.14.
			float x1 = Above(), at = x1 + (x1 - x0) / 0.05f * 0.47f;
			// Taps only when the predicted x is within 0.4 of the player and the platform is
			// within 1.6 of the center both now and at landing. After 200 tries it taps anyway.
			if (Math.Abs(at - Player.position.x) < 0.4f && Math.Abs(x1) < 1.6f && Math.Abs(at) < 1.6f)
				break;
		}
		TestGame.Run("tap", "wait 0.7");
	}

	/// <summary>
	/// Jumps off a moving platform, far out and heading in, so that it is gone when the player
	/// falls back: nothing is under the player but the lava.
	/// </summary>
	static void Die()
	{
		// Stops as soon as the player instance is gone, or after 300 steps.
		for (int i = 0; i < 300 && PlayerController.Instance.GetPlayerInstance() != null; i++)
		{
			float x0 = Player.position.x;
			TestGame.Run("wait 0.05");
			float x1 = Player.position.x;
			// An unchanged x means nothing is carrying the player, so it jumps on to the next
			// platform. Once it is carried more than 1.3 from the center and heading back in (x
			// times its step is negative, as with 1.4 after 1.45), it taps, and by the landing the
			// platform has moved away.
			if (x1 == x0)
				Jump();
			else if (Math.Abs(x1) > 1.3f && x1 * (x1 - x0) < 0f)
				TestGame.Run("tap", "wait 1.5");
		}
		Assert.True(PlayerController.Instance.GetPlayerInstance() == null);
		// Gives the death time to bring up whatever comes next.
		TestGame.Run("wait 1.5");
	}

	static void Start(int block)
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// Set after the first wait but before Skip, so the run starts on the chosen block.
		StageController.Instance.DebugBlock = block;
		TestGame.Run("click Skip", "wait 3");
	}

	/// <summary>
	/// The rows and the separator, then the box's hits (2 on the first block).
	/// </summary>
	static void CompleteFirstBlock(int landings)
	{
		for (int i = 0; i < landings; i++)
			Jump();
		// After the landings, one tap goes into the separator and one into the box, and the block
		// counts as completed.
		TestGame.Run("tap", "wait 0.6", "tap", "wait 1");
		Assert.Equal(1, Stage.BlocksCompleted);
	}

	static void Play(string skin)
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// The skin is chosen by its name key before Skip, so the run is built with it. First
		// throws if no skin has that key.
		SkinsManager.Instance.ChangeSkin(SkinsManager.Instance.GetSkins().First(s => s.nameKey == skin));
		TestGame.Run("click Skip", "wait 3");
	}

	[Fact]
	public void TapsLandOnPlatformsAndEachLandingScoresTimesTheMultiplier()
	{
		TestGame.Play();
		Assert.Contains("Stage Steps - diff 0", TestGame.Run("show"));
		float y = Player.position.y;
		int multiplied = 0;
		for (int i = 1; i <= 5; i++)
		{
			int score = TestGame.Info.Score, multiplier = TestGame.Manager.GetScoreMultiplier();
			TestGame.Run("tap", "wait 0.5");
			// Each landing raises the player by 1.5, allowing 0.11 below and 0.01 above. For
			// example, on the third tap from y 0.4 the range is 4.79 to 4.91.
			Assert.InRange(Player.position.y, y + 1.5f * i - 0.11f, y + 1.5f * i + 0.01f);
			// Each landing adds the multiplier that was read just before its tap.
			Assert.Equal(score + multiplier, TestGame.Info.Score);
			multiplied = Math.Max(multiplied, multiplier);
		}
		// Within five landings the multiplier must have grown above 1.
		Assert.True(multiplied > 1);
		Assert.Contains("Score " + TestGame.Info.Score + " | Stage Steps - diff 0 | Multiplier x", TestGame.Run("show"));
	}

	[Fact]
	public void ACoinAddsInRunCoinsTimesTheCoinsMultiplier()
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// Set before Skip so the run starts with it. Each coin then counts 2, so two taps give 4.
		TestGame.Manager.SetCoinsMultiplier(2);
		TestGame.Run("click Skip", "wait 3", "tap", "wait 0.6");
		Assert.Equal(2, TestGame.Info.CurrentGameCoins);
		Assert.Contains("coins: 4 ", TestGame.Run("tap", "wait 0.6", "show"));
	}

	[Fact]
	public void AThirdBonusBoxStartsTheJetpackAndItsEndResumesTheStage()
	{
		Start(Rockets);
		ScaloniJetpackMovementScript jetpack = Player.GetComponent<ScaloniJetpackMovementScript>();
		// On the Rockets block each of the first two taps adds a bonus box, and the jetpack stays
		// off until the third.
		TestGame.Run("tap", "wait 0.6", "tap", "wait 0.6");
		Assert.Equal(2, TestGame.Info.BonusBoxes);
		Assert.False(jetpack.enabled);
		TestGame.Run("tap", "wait 0.6");
		Assert.True(jetpack.enabled);
		float y = Player.position.y;
		int score = TestGame.Info.Score;
		// In 3 seconds of flight the player rises more than 5 units and scores.
		TestGame.Run("wait 3");
		Assert.True(Player.position.y > y + 5f);
		Assert.True(TestGame.Info.Score > score);
		// Within another 9 seconds the flight is over: the bonus boxes are back to 0, the block
		// flown through counts as completed, and the game is still playing.
		TestGame.Run("wait 9");
		Assert.False(jetpack.enabled);
		Assert.Equal(0, TestGame.Info.BonusBoxes);
		Assert.Equal(1, Stage.BlocksCompleted);
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
	}

	[Fact]
	public void MissingAPlatformKillsThenContinueKeepsTheScoreAndQuitEndsTheGame()
	{
		Start(TwoPaths);
		CompleteFirstBlock(4);
		// The death comes after a completed block, so it brings the continue menu rather than an
		// immediate retry.
		Die();
		int score = TestGame.Info.Score;
		string shown = TestGame.Run("show");
		Assert.Contains("menu ContinueMenu: ContinueText CONTINUE?", shown);
		Assert.Contains("buttons: Continue Quit", shown);
		TestGame.Run("click Continue", "wait 1");
		Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
		// Continue keeps both the score and the completed block.
		Assert.Equal(score, TestGame.Info.Score);
		Assert.Equal(1, Stage.BlocksCompleted);
		Die();
		// Quitting the second death's continue menu leads to GAME_OVER and its menu.
		shown = TestGame.Run("click Quit", "wait 1", "show");
		Assert.Contains("state: GAME_OVER", shown);
		Assert.Contains("menu GameOverMenu", shown);
	}

	/// <summary>
	/// Takes the lowest active object named Fire above the player; First throws if there is none.
	/// </summary>
	static GameObject FireAbove() => Engine.AllObjects.Where(g => g.name == "Fire" && g.activeInHierarchy && g.transform.position.y > Player.position.y)
		.OrderBy(g => g.transform.position.y).First();

	/// <summary>
	/// Waits until the nearest fire above the player is within or beyond the distance in x.
	/// </summary>
	static void WaitForFire(Func<float, bool> at)
	{
		// Checks every 0.02 seconds for up to 200 tries, then returns even if the distance was
		// never reached.
		for (int i = 0; i < 200; i++)
		{
			if (at(Math.Abs(FireAbove().transform.position.x - Player.position.x)))
				return;
			TestGame.Run("wait 0.02");
		}
	}

	[Fact]
	public void AJumpIntoAFireKillsButAFireOnTheJetpacksFlightDoesNot()
	{
		Start(Fires);
		// Taps only when the fire is more than 1.2 away in x, so the jump clears it.
		WaitForFire(dx => dx > 1.2f);
		TestGame.Run("tap", "wait 0.7");
		WaitForFire(dx => dx > 1.2f);
		GameObject under = FireAbove();
		// Mid-jump, the fire above is stopped and moved to the player's x at its own height, and
		// the player is still expected to be alive with a score of 2.
		TestGame.Run("tap", "wait 0.3");
		under.GetComponent<FloatingMov>().Stop();
		under.transform.position = new Vector3(Player.position.x, under.transform.position.y, 0f);
		TestGame.Run("wait 0.4");
		Assert.True(Player.GetComponent<HealthScript>().IsAlive);
		Assert.Equal(2, TestGame.Info.Score);
		TestGame.Run("tap", "wait 0.7");
		// Waits for a fire within 0.2 in x, so the next jump goes into it and the player instance
		// is gone.
		WaitForFire(dx => dx < 0.2f);
		TestGame.Run("tap", "wait 0.5");
		Assert.True(PlayerController.Instance.GetPlayerInstance() == null);

		TestGame.Run("wait 2");
		GameObject fire = Engine.AllObjects.First(g => g.name == "Fire" && g.activeInHierarchy);
		// Three bonus boxes start the jetpack, and a copy of a live fire is placed right on the
		// player, who must survive it.
		for (int i = 0; i < 3; i++)
			TestGame.Manager.AddBonusBox(1);
		UnityEngine.Object.Instantiate(fire, Player.position, Quaternion.identity);
		TestGame.Run("wait 0.5");
		Assert.True(Player.GetComponent<HealthScript>().IsAlive);
	}

	[Fact]
	public void AFirstPlaysEarlyDeathRetriesAtOnceTwiceAtMost()
	{
		Start(TwoPaths);
		// The first two early deaths put the player straight back at y 0.4 with no continue menu;
		// the third leads to GAME_OVER.
		for (int retry = 0; retry < 2; retry++)
		{
			Die();
			Assert.DoesNotContain("ContinueMenu", TestGame.Run("wait 1", "show"));
			Assert.Equal(GameStateType.PLAYING, TestGame.Info.CurrentState);
			Assert.Equal(0.4f, Player.position.y, 2);
		}
		Die();
		Assert.Contains("state: GAME_OVER", TestGame.Run("wait 1", "show"));
	}

	[Fact]
	public void PauseStopsTheRunAndResumeGoesOn()
	{
		TestGame.Play();
		Transform lava = Stage.lavaController.transform;
		// The lava's y is read after Pause. Two seconds and a tap later it hasn't moved, and the
		// tap didn't score.
		TestGame.Run("tap", "wait 0.6", "click Pause");
		float y = lava.position.y;
		string shown = TestGame.Run("wait 2", "tap", "wait 1", "show");
		Assert.Contains("buttons: Resume", shown);
		Assert.Equal(y, lava.position.y);
		Assert.Equal(1, TestGame.Info.Score);
		TestGame.Run("click Resume", "wait 2", "tap", "wait 1");
		// After Resume the lava rises again and a tap scores.
		Assert.True(lava.position.y > y);
		Assert.Equal(2, TestGame.Info.Score);
		Assert.Contains("texts: PauseText PAUSE\n", TestGame.Run("click Pause", "wait 0.5", "show"));
	}

	[Fact]
	public void TheTutorialShowsEachStepAndRecordsItAsCompleted()
	{
		TestGame.New(() => { TestGame.LaterPlay(); GameStatePrefs.SaveTotalDeaths(2); });
		TestGame.Run("wait 3", "click Skip", "wait 8");
		TutorialController tutorial = TutorialController.Instance;
		Assert.True(tutorial.IsRouletteButtonActive);
		Assert.False(tutorial.IsRouletteButtonCompleted);
		TestGame.Run("click Roulette", "wait 2");
		Assert.True(tutorial.IsRouletteButtonCompleted);
		Assert.True(tutorial.IsRouletteSpinActive);
		TestGame.Run("click Spin", "wait 1");
		Assert.True(tutorial.IsRouletteSpinCompleted);
		TestGame.Restart();
		TestGame.Run("wait 3", "click Skip", "wait 8");
		Assert.False(TutorialController.Instance.IsTutorialActive());
		Assert.True(TutorialController.Instance.IsRouletteButtonCompleted && TutorialController.Instance.IsRouletteSpinCompleted);
	}

	[Fact]
	public void AJumpIntoTheSeparatorsBoxStopsShortPaysACoinAndItsExplosionPlaysTheSkinsPartyAndStartsTheNextBlock()
	{
		Play("SKIN_FATMAN");
		// Single throws unless the separators hold exactly one party controller, and each position
		// in its first list holds exactly one child.
		FatmanPartyController party = Stage.separatorsContainer.GetComponentsInChildren<FatmanPartyController>().Single();
		Assert.All(party.items[0].positionLists[0].positions, p => Assert.Equal(1, p.childCount));
		Func<bool> lightsOn = () => party.lightsAnimators.All(a => a.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(lightsOn());
		// Five taps land on the rows, so the next tap goes into the separator's box.
		for (int i = 0; i < 5; i++)
			TestGame.Run("tap", "wait 0.7");
		float y = Player.position.y;
		int coins = TestGame.Info.CurrentGameCoins;
		// That jump stops short: the player stays at the same y (to 2 decimals) and the run gains
		// one coin, but the block is not completed yet.
		TestGame.Run("tap", "wait 0.8");
		Assert.Equal(y, Player.position.y, 2);
		Assert.Equal(coins + 1, TestGame.Info.CurrentGameCoins);
		Assert.Equal(0, Stage.BlocksCompleted);
		// The next tap sets off the box: the block counts, the party lights come on, the second
		// block starts, and the lava is set 2.9 below the player's earlier y, to 1 decimal.
		TestGame.Run("tap", "wait 1");
		Assert.Equal(1, Stage.BlocksCompleted);
		Assert.True(lightsOn());
		Assert.Equal(2, Stage.stageScaloniController.CurrentBlockNumber);
		Assert.Equal(y - 0.4f - 2.5f, Stage.lavaController.transform.position.y, 1);
	}

	[Fact]
	public void ATwoModeSpawnerBlockLaysBothModesThenOneSeparator()
	{
		Start(Spawner);
		StageBlock block = Stage.stageScaloniController.CurrentBlock;
		// The two modes together lay 5 platforms in the block, followed by exactly one separator.
		Assert.Equal(5, block.GetComponentsInChildren<PlatformScript>().Length);
		Assert.Single(Stage.separatorsContainer.GetComponentsInChildren<PartySeparatorScript>());
	}

	[Fact]
	public void ASkinWithItsOwnStageLogicLaysItAlongTheBlocksAndAtTheParties()
	{
		Play("SKIN_JESUS");
		// Expects two block logic objects in the stage, at least one party controller in the
		// separators and at least one angel script; a tap still scores as usual.
		Assert.Equal(2, Stage.GetComponentsInChildren<JesusStageBlockCustomLogic>().Length);
		Assert.NotEmpty(Stage.separatorsContainer.GetComponentsInChildren<JesusPartyController>());
		Assert.NotEmpty(Stage.GetComponentsInChildren<JesusAngelScript>());
		TestGame.Run("tap", "wait 0.5");
		Assert.Equal(1, TestGame.Info.Score);
	}

	[Fact]
	public void AfterAPauseTheReapersStillTurnWithTheirPlatforms()
	{
		Start(Explosives);
		TestGame.Run("click Pause", "wait 0.5", "click Resume");
		Transform[] reapers = Stage.GetComponentsInChildren<PlatformExplosiveScript>().Select(p => p.reaperContainer.transform).ToArray();
		// Each reaper's x scale is stored after the resume, and at least one must have changed
		// within 3 seconds.
		float[] sides = reapers.Select(r => r.localScale.x).ToArray();
		TestGame.Run("wait 3");
		Assert.Contains(reapers, r => r.localScale.x != sides[Array.IndexOf(reapers, r)]);
	}

	[Fact]
	public void ALaserResetWhileLoadingLoadsAgainBeforeItFires()
	{
		Start(Lasers);
		LaserOfDeathController laser = Stage.GetComponentsInChildren<LaserOfDeathController>().First();
		GameObject beam = laser.GetComponentsInChildren<Transform>(true).First(t => t.name == "Beam").gameObject;
		// Waits, in 0.02-second steps, for the beam to come on and then go off, so the laser is at
		// the start of its off time.
		for (int i = 0; i < 200 && !beam.activeSelf; i++)
			TestGame.Run("wait 0.02");
		for (int i = 0; i < 200 && beam.activeSelf; i++)
			TestGame.Run("wait 0.02");
		// Off for offTime, then loading for turningOnTime; reset halfway through the loading with
		// the balance's default delay, 0.
		TestGame.Run("wait 1.25");
		// With no random delay, the beam is still off 0.3 seconds after the reset and on another
		// 0.3 seconds later.
		laser.randomMaxDelay = 0f;
		laser.Reset();
		TestGame.Run("wait 0.3");
		Assert.False(beam.activeSelf);
		TestGame.Run("wait 0.3");
		Assert.True(beam.activeSelf);
	}

	[Fact]
	public void AfterTwoContinuesInARowTheNextDeathEndsTheGame()
	{
		Start(TwoPaths);
		CompleteFirstBlock(4);
		// Two continues in a row, then a third death goes straight to GAME_OVER.
		for (int i = 0; i < 2; i++)
		{
			Die();
			TestGame.Run("click Continue", "wait 1");
		}
		Die();
		Assert.Equal(GameStateType.GAME_OVER, TestGame.Info.CurrentState);
	}

	[Fact]
	public void ACircularBlockWithoutADelayStillTakesItsDifficultysSpeed()
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// The Circular configuration is edited in memory before Skip, with a delay of 0 and a
		// speed multiplier of 2. Every circular platform in the block must then carry that
		// multiplier.
		GameBalanceConfiguration circular = Global.Instance.gameBalance.GetConfiguration("Circular");
		circular.delay = new[] { 0f };
		circular.speedMultiplier = new[] { 2f };
		StageController.Instance.DebugBlock = Circular;
		TestGame.Run("click Skip", "wait 3");
		Assert.All(Stage.stageScaloniController.CurrentBlock.GetComponentsInChildren<CircularPlatformMovementScript>(), c => Assert.Equal(2f, c.speedMultiplier));
	}

	[Fact]
	public void ASkinsBlockLogicMadeAtTheBlocksStartSpansItsRows()
	{
		Play("SKIN_JIMMY");
		SpriteRenderer wall = Stage.GetComponentsInChildren<JimmyStageBlockCustomLogic>().Single().wall;
		StageBlock block = Stage.stageScaloniController.CurrentBlock;
		float top = block.GetComponentsInChildren<PlatformScript>().Max(p => p.transform.position.y);
		// The wall from the block's single logic must reach above the block's highest platform:
		// block y plus wall height exceeds the top. The failure message gives both values.
		Assert.True(block.transform.position.y + wall.size.y > top, wall.size.y + " " + top);
	}

	/// <summary>
	/// The block list of the first stage prefab; tests change its randomize, blocks and maxBlocks
	/// settings.
	/// </summary>
	static StageBlocksController Blocks => StageController.Instance.stagePrefabs[0].GetComponent<StageBlocksController>();

	[Fact]
	public void InOrderADifficultyWithNoOtherBlockStartsTheRunAndRepeatsItsBlock()
	{
		TestGame.New(TestGame.LaterPlay);
		TestGame.Run("wait 3", "click Skip", "wait 3");
		Blocks.randomize = false;
		// With randomize off, picking difficulty 1 in the debug menu still starts on the diff 0
		// Steps block, and after up to 12 taps complete it, the same block comes again.
		Assert.Contains("Stage Steps - diff 0", TestGame.Run("pick DebugDifficulty 1", "click Select", "wait 3", "show"));
		for (int i = 0; i < 12 && Stage.BlocksCompleted == 0; i++)
			TestGame.Run("tap", "wait 0.7");
		Assert.Contains("Stage Steps - diff 0", TestGame.Run("show"));
	}

	[Fact]
	public void InOrderTheFirstBlockIsFollowedByTheNextOne()
	{
		TestGame.New(TestGame.LaterPlay);
		TestGame.Run("wait 3", "click Skip", "wait 3");
		Blocks.randomize = false;
		// With every block in group 0, picking difficulty 2 is expected to start on the diff 1
		// Steps block and then move on to the diff 1 Line block.
		foreach (StageBlock block in Blocks.blocks)
			block.group = 0;
		Assert.Contains("Stage Steps - diff 1", TestGame.Run("pick DebugDifficulty 2", "click Select", "wait 3", "show"));
		for (int i = 0; i < 12 && Stage.BlocksCompleted == 0; i++)
			TestGame.Run("tap", "wait 0.7");
		Assert.Contains("Stage Line - diff 1", TestGame.Run("show"));
	}

	[Fact]
	public void AContinuedBlockCountsOnceTowardsTheRunsBlocks()
	{
		TestGame.New();
		TestGame.Run("wait 3");
		// Only 3 blocks for the run. The continued block must count once, so after the next block
		// is done BlocksCompleted is 2 and a new block is current.
		Blocks.maxBlocks = 3;
		StageController.Instance.DebugBlock = TwoPaths;
		TestGame.Run("click Skip", "wait 3");
		CompleteFirstBlock(4);
		Die();
		TestGame.Run("click Continue", "wait 1");
		// The block that is current after the continue; once it is done, another must take its
		// place.
		StageBlock second = Stage.stageScaloniController.CurrentBlock;
		for (int i = 0; i < 4; i++)
			Jump();
		for (int i = 0; i < 12 && Stage.BlocksCompleted == 1; i++)
			TestGame.Run("tap", "wait 0.6");
		Assert.Equal(2, Stage.BlocksCompleted);
		Assert.NotSame(second, Stage.stageScaloniController.CurrentBlock);
	}
}
