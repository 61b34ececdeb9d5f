/*
 * Runs the game's screen and play-state machine and keeps the player's timed rewards and coin
 * totals. It holds one GameState object for each GameStateType and routes every switch through
 * ChangeStateTo or ChangeStateToWithoutTransition into InternalChangeStateTo, which stops the old
 * state and then plays the new one, either at once or after a short delay. PreInit must run before
 * any state or observer access, and callers may trigger it early. Init then loads saved values and
 * starts the first state a frame later. Coin-multiplier, free-gift and roulette timers are stored
 * as start times in GameStatePrefs and turned into remaining time on demand.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class GameStateManager : MonoBehaviour
{
    /// <summary>
    /// When false, Init does not enter Constants.INITIAL_GAMESTATE, so some other code must make
    /// the first ChangeStateTo call.
    /// </summary>
    public static bool AUTO_START = true;

    private static GameStateManager _instance;

    private GameState[] states;
    private GameState currentState;

    private GameStateInfo gameInfo;
    private GameStateType previousState = GameStateType.NONE;

	/// <summary>
	/// Counts every game over across sessions. It is loaded from prefs in Init and saved in
	/// GameOver.
	/// </summary>
	private int playerDeaths;


    private bool preinit = false;

    /// <summary>
    /// Looks up the object tagged "GameStateManager" on first access and caches its component. The
    /// result stays null while no such object exists.
    /// </summary>
    public static GameStateManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = GameObject.FindGameObjectWithTag("GameStateManager");
                if (go != null)
                {
                    _instance = go.GetComponent<GameStateManager>();
                }
            }
            return _instance;
        }
    }

    private int coinsMultiplier = 1;
    private float coinsIngameProbability = 0.25f;
    private float bonusBoxIngameProbability;

	private DateTime lastCoinMultiplierTime;
	private DateTime lastFreeGiftTime;
	private DateTime lastRouletteSpinTime;
	private int spinRouletteCount;

	private TournamentManager tournamentManager;

    /// <summary>
    /// Reset by StartGame and raised by ContinueGame. CanContinue compares it with
    /// Constants.CONTINUE_MAX_INAROW.
    /// </summary>
    private int continuesInARow;

    void Start()
    {
        Init();
    }


	public int PlayerDeaths { get { return playerDeaths; } }

	public event Action EventQuitGame;
	public event Action EventPlayerDeath;

	public TournamentManager GetTournamentManager() {
		return tournamentManager;
    }

    public float CoinsIngameProbability {
        get {
            return coinsIngameProbability;
        }
    }

    public float BonusBoxIngameProbability {
        get {
            return bonusBoxIngameProbability;
        }
    }

	float lastBonusBoxTime;
	public float BonusBoxTime { get { return lastBonusBoxTime; } set { lastBonusBoxTime = Time.time; } }

    void ResetCoinsMultiplier() {
		coinsMultiplier = 1;
	}

	public void SetCoinsMultiplier(int multiplier) {
		this.coinsMultiplier = multiplier;
		lastCoinMultiplierTime = System.DateTime.Now;
        GameStatePrefs.SaveCoinMultiplier(multiplier, lastCoinMultiplierTime);
        GameStatePrefs.Save();
    }

	public void ResetFreeGiftTime() {
		lastFreeGiftTime = System.DateTime.Now;
        GameStatePrefs.SaveLastFreeGiftTime(lastFreeGiftTime);
        GameStatePrefs.Save();
        NotificationManager.SendGiftNotification(GetFreeGiftRemainingTime());
    }

	/// <summary>
	/// The roulette is free once its cooldown, measured from the last reset in
	/// ResetRouletteSpinTime, has run out.
	/// </summary>
	public bool CanSpinRoulette() {
		return GameStateManager.Instance.GetRouletteGiftRemainingTime().Ticks <= 0;
	}
	
	/// <summary>
	/// Spins are counted during the cooldown-free window. Reaching Constants.ROULETTE_MAX_SPINS
	/// zeroes the count and starts a new cooldown from now.
	/// </summary>
	public void SpinRoulette() {
        spinRouletteCount++;
        if (spinRouletteCount >= Constants.ROULETTE_MAX_SPINS) {
            ResetRouletteSpinTime();
        }
	}

	private void ResetRouletteSpinTime() {
		spinRouletteCount = 0;
		lastRouletteSpinTime = System.DateTime.Now;
		GameStatePrefs.SaveLastRouletteSpinTime(lastRouletteSpinTime);
		GameStatePrefs.SaveSpinRouletteCount(spinRouletteCount);
		GameStatePrefs.Save();
	}

	/// <summary>
	/// Expiry is applied lazily. A multiplier above 1 is dropped back to 1 the first time it is
	/// read after its duration ends, and the reset is not written to prefs.
	/// </summary>
	public int GetCoinsMultiplier() {
		if (coinsMultiplier > 1) {
			if (GetCoinMultiplierRemainingTime().Ticks <= 0) {
                ResetCoinsMultiplier();
			}
		}
		return coinsMultiplier;
	}

	/// <summary>
	/// Remaining = duration − time elapsed since the multiplier was set, clamped at zero. For
	/// example, a 30-minute duration set 10 minutes ago gives 20 minutes. The roulette and
	/// free-gift timers below use the same formula.
	/// </summary>
	public TimeSpan GetCoinMultiplierRemainingTime() {
		long r = Constants.COINS_MULTIPLIER_DURATION.Ticks - (DateTime.Now - lastCoinMultiplierTime).Ticks;
		if (r < 0)
			r = 0;

		return new TimeSpan(r);
	}

	public TimeSpan GetRouletteGiftRemainingTime() {
		long r = Constants.ROULETTE_COOLDOWN_DURATION.Ticks - (DateTime.Now - lastRouletteSpinTime).Ticks;
		if (r < 0)
			r = 0;
		
		return new TimeSpan(r);
	}

	public TimeSpan GetFreeGiftRemainingTime() {
		long r = Constants.FREE_GIFT_DURATION.Ticks - (DateTime.Now - lastFreeGiftTime).Ticks;
		if (r < 0)
			r = 0;
		
		return new TimeSpan(r);
	}

    /// <summary>
    /// Idempotent, guarded by preinit, so ChangeStateTo and the observer methods can call it before
    /// Start. gameInfo must be created before the states, because each GameState constructor
    /// captures the manager's GameStateInfo reference.
    /// </summary>
    private void PreInit()
    {
        if (preinit)
            return;
        gameInfo = new GameStateInfo();

		lastFreeGiftTime = GameStatePrefs.GetLastFreeGiftTime();
		lastRouletteSpinTime = GameStatePrefs.GetLastRouletteSpinTime();
		spinRouletteCount = GameStatePrefs.GetSpinRouletteCount();
		lastCoinMultiplierTime = GameStatePrefs.GetLastCoinMultiplierTime();
        coinsMultiplier = GameStatePrefs.GetCoinMultiplier();

        // One slot per GameStateType value 0–14. Each state is stored at its enum value, so
        // GameStateType.NONE (15) has no slot.
        states = new GameState[15];

        states[(int)GameStateType.MAIN_MENU] = new MainMenuState(this);
        states[(int)GameStateType.PLAYING] = new PlayingState(this);
        states[(int)GameStateType.GAME_OVER] = new GameOverState(this);
        states[(int)GameStateType.PAUSE] = new PauseState(this);
        states[(int)GameStateType.COINS_MULTIPLIER_MENU] = new CoinsMultiplierMenuState(this);
        states[(int)GameStateType.SPLASH] = new SplashState(this);
        states[(int)GameStateType.CREDITS] = new CreditsState(this);
        states[(int)GameStateType.MODE_SELECTOR] = new ModeSelectorState(this);
        states[(int)GameStateType.SURVIVAL_MENU] = new SurvivalMenuState(this);
        states[(int)GameStateType.CONTINUE_MENU] = new ContinueMenuState(this);
        states[(int)GameStateType.SKINS_MENU] = new SkinsMenuState(this);
        states[(int)GameStateType.GIFT_MENU] = new GiftMenuState(this);
		states[(int)GameStateType.SHOP] = new ShopState(this);
		states[(int)GameStateType.GIFT_SCREEN] = new GiftScreenState(this);
		states[(int)GameStateType.SETTINGS] = new SettingsState(this);

        preinit = true;
    }

    /// <summary>
    /// Runs in Start. It loads saved totals into gameInfo, then calls Init on every state so that
    /// observers attached so far receive OnGameStateInit. It then sets up tournaments and reports
    /// the loaded highscore.
    /// </summary>
    void Init()
    {
        PreInit();
        LoadGameInfo();

		playerDeaths = GameStatePrefs.GetTotalDeaths();

		foreach (GameState state in states)
		{
			state.Init();
		}

		tournamentManager = new TournamentManager();
		tournamentManager.Init(gameInfo);
		FacebookManager.Instance.ReportScore(gameInfo.Highscore);

        if (AUTO_START)
        {
            StartCoroutine(StartInitialState());
        }
    }

    /// <summary>
    /// Waits one frame so that other components' Start methods in the same frame can attach
    /// observers before the first state plays.
    /// </summary>
    IEnumerator StartInitialState()
    {
        yield return null;
        ChangeStateTo(Constants.INITIAL_GAMESTATE, true);
    }

    #region gestion des états
    private void LoadGameInfo()
    {
        gameInfo.Highscore = GameStatePrefs.GetMainHighscore();
        gameInfo.TotalScore = GameStatePrefs.GetTotalScore();
        gameInfo.TotalCoins = GameStatePrefs.GetTotalCoins();
    }

	public void UpdateStageData(StageInfo stage)
	{
		gameInfo.StageNum = stage.Num;
    }

    public GameStateType PreviousGameState
    {
        get
        {
            return previousState;
        }
    }

    public void ForcePreviousGameState(GameStateType state)
    {
        previousState = state;
    }

    public int GetMainModeHighscore()
    {
        return GameStatePrefs.GetMainHighscore();
    }

    /// <summary>
    /// All three checks must pass: continues are enabled, the in-a-row limit is not reached, and
    /// the stage allows it.
    /// </summary>
    public bool CanContinue() {
        return Constants.ALLOW_CONTINUE && continuesInARow < Constants.CONTINUE_MAX_INAROW && StageController.Instance.CanContinue();
    }

    /// <summary>
    /// A new run clears the continue streak, so CanContinue counts again from zero.
    /// </summary>
    public void StartGame() {
        continuesInARow = 0;
        Instance.ChangeStateTo(GameStateType.PLAYING);
    }

    public void ContinueGame() {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("ingame_continue_start_sound");
		ContinueGame(false);
	}

	public void ContinueGame(bool video) {
        continuesInARow++;
        Instance.ChangeStateTo(GameStateType.PLAYING);
    }

    /// <summary>
    /// Restarts play through a flash transition without the continue counter. Setting CurrentState
    /// to CONTINUE_MENU makes InternalChangeStateTo record CONTINUE_MENU as the previous state, so
    /// PlayingState.Play keeps the current score, coins and bonus boxes.
    /// </summary>
    public void FastRetry()
    {
		DarkTonic.MasterAudio.MasterAudio.PlaySound("ingame_continue_start_sound");
		gameInfo.CurrentState = GameStateType.CONTINUE_MENU;
        Instance.ForcePreviousGameState(GameStateType.CONTINUE_MENU);
        TransitionsController.Instance.FlashTransition.Show(t => {
            InternalChangeStateTo(GameStateType.PLAYING);
            t.Hide();
        }, 1.25f);
    }

	public void QuitGame() {
        Instance.ChangeStateTo(GameStateType.SKINS_MENU);

        if (EventQuitGame != null) {
            EventQuitGame();
        }
	}

    /// <summary>
    /// Resetting fastRetryCount here re-arms the two first-play fast retries in
    /// PlayerDeathCoroutine.
    /// </summary>
    public void GameOver()
    {
		playerDeaths++;
		GameStatePrefs.SaveTotalDeaths(playerDeaths);
        fastRetryCount = 0;
        Instance.ChangeStateTo(GameStateType.GAME_OVER);
    }

    public void ChangeToPreviousState()
    {
        ChangeStateTo(PreviousGameState);
    }

    /// <summary>
    /// Does nothing if the target is already current. The first state is entered directly, and the
    /// flash transition is then hidden. A switch from GIFT_MENU or SKINS_MENU to GIFT_SCREEN uses
    /// the flash transition. Any other switch entering or leaving SKINS_MENU, or leaving
    /// GIFT_SCREEN, uses the default transition. All other switches happen immediately. In the
    /// transition cases, the state change runs inside the transition callback.
    /// </summary>
    public void ChangeStateTo(GameStateType type, bool isFirstState = false)
    {
        // gameInfo is null until PreInit has run, so the same-state check is skipped on the very
        // first call.
        if (gameInfo != null && gameInfo.CurrentState == type)
            return;

        PreInit();
        
        if (isFirstState)
        {
            InternalChangeStateTo(type);
            TransitionsController.Instance.FlashTransition.Hide();
            return;
        }

        if ((gameInfo.CurrentState == GameStateType.GIFT_MENU && type == GameStateType.GIFT_SCREEN) || (gameInfo.CurrentState == GameStateType.SKINS_MENU && type == GameStateType.GIFT_SCREEN))
        {
            TransitionsController.Instance.FlashTransition.Show(t =>
            {
                InternalChangeStateTo(type);
                t.Hide();
            });
            return;
        }

        if (gameInfo.CurrentState == GameStateType.SKINS_MENU || type == GameStateType.SKINS_MENU || gameInfo.CurrentState == GameStateType.GIFT_SCREEN)
        {
            TransitionsController.Instance.DefaultTransition.Show(t =>
            {
                InternalChangeStateTo(type);
                t.Hide();
            });
        }
        else
        {
            InternalChangeStateTo(type);
        }
    }

    /// <summary>
    /// Like ChangeStateTo, but it uses no transition and no stop delay, so the new state plays
    /// within this call.
    /// </summary>
    public void ChangeStateToWithoutTransition(GameStateType type)
    {
        if (gameInfo != null && gameInfo.CurrentState == type)
            return;

        PreInit();

        InternalChangeStateTo(type, false);
    }

	/// <summary>
	/// CurrentState is updated before the new state plays. During the delay, gameInfo already
	/// reports the new type while currentState still refers to the stopped object.
	/// </summary>
	private void InternalChangeStateTo(GameStateType type, bool allowDelay = true)
    {
        if (currentState != null)
        {
            currentState.Stop();
        }
		previousState = gameInfo.CurrentState;
		gameInfo.CurrentState = type;

		// Entering either of these menus ends any running stage.
		if (type == GameStateType.SKINS_MENU || type == GameStateType.GIFT_SCREEN) {
			StageController.Instance.QuitStage();
		}

		if (allowDelay) {
			StartCoroutine (PlayStateDelayed(previousState, type));
		} else {
			PlayState(type);
		}
    }

	/// <summary>
	/// The delay depends on the state being left. Leaving GIFT_MENU gives 0 seconds, and any other
	/// state gives 0.3 seconds.
	/// </summary>
	float GetStateStopTime(GameStateType type) {
		if (type == GameStateType.GIFT_MENU) {
			return 0;
		}

		return 0.3f;
	}

	IEnumerator PlayStateDelayed(GameStateType currentType, GameStateType type) {
		float delay = GetStateStopTime(currentType);
		// With no delay, the coroutine reaches PlayState without yielding, so the state plays
		// during StartCoroutine itself.
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		
		PlayState(type);
	}

	private void PlayState(GameStateType type) {
		gameInfo.CurrentState = type;

		// Indexes by enum value, so the type must be one of the 15 stored states.
		currentState = states[(int)type];

		if (currentState != null)
		{
			currentState.Play();
		}
	}
 
    /// <summary>
    /// Calls PreInit first so that observers can register before Start has run.
    /// </summary>
    public void AttachObserver(GameStateType t, IGameStateObserver o)
    {
        PreInit();
        states[(int)t].AttachObserver(o);
    }

    public void DetachObserver(GameStateType t, IGameStateObserver o)
    {
        PreInit();
        states[(int)t].DetachObserver(o);
    }

    public GameStateInfo GetGameInfo()
    {
        return gameInfo;
    }

	public void AddScore(int score, CollectableInfo? collectable) {
		if (gameInfo.CurrentState == GameStateType.PLAYING) {
			(currentState as PlayingState).AddScore(score, collectable);
		}
	}
	
	public void AddScoreMultiplier(int scoreMultiplier)
	{
		if (gameInfo.CurrentState == GameStateType.PLAYING) {
			(currentState as PlayingState).AddScoreMultiplier(scoreMultiplier);
		}
	}

    public bool CanSpawnItem(CollectableType type)
    {
        return true;
    }

	/// <summary>
	/// Falls back to 1 unless the game is in PLAYING and the active object really is the
	/// PlayingState.
	/// </summary>
	public int GetScoreMultiplier() {
		if (gameInfo.CurrentState == GameStateType.PLAYING && currentState is PlayingState) {
            return (currentState as PlayingState).GetScoreMultiplier();
        }

	    return 1;
	}
	
	/// <summary>
	/// With allowMultiplier, the coins are scaled by the active multiplier, so 10 coins at ×2 add
	/// 20. gameInfo.Save writes the totals to GameStatePrefs, but they are flushed with
	/// GameStatePrefs.Save only when save is true.
	/// </summary>
	public void AddCoins(int coins, bool save = true, bool allowMultiplier=false)
	{
		if (allowMultiplier) {
            coins *= GetCoinsMultiplier();
		}

		gameInfo.TotalCoins += coins;
		gameInfo.Save();

		if (save) {
			GameStatePrefs.Save();
		}
    }

    /// <summary>
    /// Run coins always get the multiplier and are kept only in CurrentGameCoins, with nothing
    /// persisted.
    /// </summary>
    public void AddCoinsIngame(int coins)
    {
        coins *= GetCoinsMultiplier();
        gameInfo.CurrentGameCoins += coins;
    }

	public void Collect(CollectableInfo collectable) {
		(states[(int)GameStateType.PLAYING] as PlayingState).CollectItem(collectable);
    }

    int GetMinScoreToContinue()
    {
        return Constants.MIN_SCORE_TO_CONTINUE;
    }

    public void PlayerDeath()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("death");
        DarkTonic.MasterAudio.MasterAudio.PlaySound("death_crowd_sound");

        StartCoroutine(PlayerDeathCoroutine());

        if (EventPlayerDeath != null) {
            EventPlayerDeath();
        }
    }

	public void OnPlayGame() {
	}

    int fastRetryCount = 0;

    /// <summary>
    /// After one second, a first-time player with fewer than two fast retries and no completed
    /// blocks is restarted in place. That path exits before SaveFirstPlay(false), so the first-play
    /// flag survives it. Otherwise the player goes to the continue menu when allowed, or to game
    /// over.
    /// </summary>
    IEnumerator PlayerDeathCoroutine()
    {
        yield return new WaitForSeconds(1);      
        if (GameStatePrefs.IsFirstPlay() && fastRetryCount < 2 && StageController.Instance.GetBlocksCompleted() <= 0) {
            Instance.FastRetry();
            fastRetryCount++;
            yield break;
        }
        if (CanContinue()) {
            Instance.ChangeStateTo(GameStateType.CONTINUE_MENU);
        }
        else {
            Instance.GameOver();
            SkinsManager.Instance.OnGameOver();
        }
        GameStatePrefs.SaveFirstPlay(false);
    }
    #endregion

    /// <summary>
    /// Gifts unlock after the first recorded death.
    /// </summary>
    public bool GiftsEnabled() {
		return playerDeaths > 0;
	}
	public int GetTotalCoins()
	{
        return gameInfo.TotalCoins;
	}

	/// <summary>
	/// Called from GameOverState.Play. PrevHighscore keeps the old best so the screen can compare.
	/// The run score goes to the local tournament and the services, and the best score goes to the
	/// friend tournament.
	/// </summary>
	public void UpdateHighscores()
	{		
		GameStateInfo gameInfo = GameStateManager.Instance.GetGameInfo();
		gameInfo.PrevHighscore = gameInfo.Highscore;
		if (gameInfo.Highscore < gameInfo.Score) {
			gameInfo.Highscore = gameInfo.Score;
		}

		tournamentManager.ReportLocalTournamentPlayerScore(gameInfo.Score);
		tournamentManager.ReportFriendTournamentPlayerScore(gameInfo.Highscore);
		ServicesManager.ReportScore(gameInfo.Score);

		gameInfo.Save();

		GameStatePrefs.Save();
    }

    /// <summary>
    /// Once the run has 3 or more boxes, each call also activates the player's jetpack.
    /// </summary>
    public void AddBonusBox(int count)
    {
        gameInfo.BonusBoxes+=1;
        if (gameInfo.BonusBoxes >= 3) {
            PlayerController.Instance.GetPlayerInstance().ActivateJetpack();
        }
    }

    public bool IsCoinsPerVideoAvailable()
    {
        return false;
    }

    
}
