/*
 * Defines the game state types, the base state that broadcasts lifecycle calls and events to
 * registered observers, one subclass per state, and the shared GameStateInfo holding scores, coins
 * and flags. Every state object receives the same GameStateInfo instance from GameStateManager, so
 * a change made by one state is visible to all of them. Most subclasses only set their type. The
 * subclasses that add behaviour are GameOverState, which updates highscores, and PlayingState,
 * which resets run data and applies a score multiplier.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine.UI;

/// <summary>
/// The explicit values are array indexes into GameStateManager's states array. NONE takes the next
/// value, 15, which lies outside that array and marks "no state yet".
/// </summary>
public enum GameStateType { 
	PLAYING = 0,
	GAME_OVER = 1,
	MAIN_MENU = 2,
	PAUSE = 3,
	SPLASH = 5,
    CREDITS = 6,
	MODE_SELECTOR = 7,
	SURVIVAL_MENU = 8,
	COINS_MULTIPLIER_MENU = 4,
	CONTINUE_MENU = 9,
	SKINS_MENU = 10,
	GIFT_MENU = 11,
	GIFT_SCREEN = 13,
	SHOP = 12,
	SETTINGS = 14,
    NONE
}

public enum GameStateEventType {
	SCORE_MULTIPLIER,
    ADD_SCORE,
	ITEM_COLLECTED,
	PLAYER_DEATH
}

/// <summary>
/// Each lifecycle method calls the matching observer callback on every attached observer, in order
/// of attachment, passing this state's type. Attaching or detaching from inside a callback changes
/// the list during enumeration, and List then throws InvalidOperationException.
/// </summary>
public class GameState {
	
	protected GameStateManager manager;
	protected GameStateInfo gameInfo;
	private List<IGameStateObserver> observers;
	/// <summary>
	/// Set by each subclass constructor after the base constructor has run.
	/// </summary>
	protected GameStateType type;
	
	public GameState(GameStateManager m) {
		manager = m;
		gameInfo = m.GetGameInfo();
		observers = new List<IGameStateObserver>();
	}

	public virtual void Init() {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStateInit(type);
		} 
	}
	
	public virtual void Play() {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStatePlay(type);
		}
	}
	
	public virtual void Stop() {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStateStop(type);
		}
	}

	public virtual void Pause() {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStatePause(type);
		}
	}
	
	public virtual void Resume() {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStateResume(type);
		}
	}
	
	public virtual void NotifyEvent(GameStateEventType ev, object arg) {
		
		foreach(IGameStateObserver o in observers) {
			o.OnGameStateEvent(type, ev, arg);
		}
	}
	
	/// <summary>
	/// Duplicates are allowed and would be notified twice. Remove drops only the first match.
	/// </summary>
	public void AttachObserver(IGameStateObserver o) {
		observers.Add(o);
	}
	
	public void DetachObserver(IGameStateObserver o) {
		observers.Remove(o);
	}
	
}

public class MainMenuState : GameState {

	public MainMenuState(GameStateManager m) : base(m) {
		type = GameStateType.MAIN_MENU;
	}
}

public class SplashState : GameState {	
	public SplashState(GameStateManager m) : base(m) {
		type = GameStateType.SPLASH;
	}
}

public class CreditsState : GameState {	
	public CreditsState(GameStateManager m) : base(m) {
		type = GameStateType.CREDITS;
	}
}

public class GameOverState : GameState {
	public GameOverState(GameStateManager m) : base(m) {
		type = GameStateType.GAME_OVER;
	}
	
	/// <summary>
	/// Observers are notified before UpdateHighscores, so during OnGameStatePlay they still see the
	/// old Highscore and PrevHighscore.
	/// </summary>
	public override void Play () {
		base.Play();
		manager.UpdateHighscores();
	}
}

public class ModeSelectorState : GameState {
	public ModeSelectorState(GameStateManager m) : base(m) {
		type = GameStateType.MODE_SELECTOR;
	}
}

public class SurvivalMenuState : GameState {
	public SurvivalMenuState(GameStateManager m) : base(m) {
		type = GameStateType.SURVIVAL_MENU;
	}
}

public class ContinueMenuState : GameState {
	public ContinueMenuState(GameStateManager m) : base(m) {
		type = GameStateType.CONTINUE_MENU;
	}

}

public class CoinsMultiplierMenuState : GameState {
	public CoinsMultiplierMenuState(GameStateManager m) : base(m) {
		type = GameStateType.COINS_MULTIPLIER_MENU;
	}

}

public class PlayingState : GameState {
	private int scoreMultiplier;
	
	public PlayingState(GameStateManager m) : base(m) {
		
		type = GameStateType.PLAYING;
	}

    /// <summary>
    /// Run data is reset unless play resumes from the continue menu. The multiplier is always reset
    /// to 1 before observers are told the state is playing.
    /// </summary>
    public override void Play() {
        if (GameStateManager.Instance.PreviousGameState != GameStateType.CONTINUE_MENU) {
            gameInfo.Score = Constants.INITIAL_SCORE;
            gameInfo.CurrentGameCoins = 0;
            gameInfo.BonusBoxes = 0;
		}
        ResetScoreMultiplier();
        base.Play();
    }

    /// <summary>
    /// The stored score is multiplied, but the event carries the raw value. At ×3, score 10 adds 30
    /// to gameInfo while ScoreInfo reports 10.
    /// </summary>
    public void AddScore(int score, CollectableInfo? collectable) {
		gameInfo.AddScore(score * scoreMultiplier);
        NotifyEvent(GameStateEventType.ADD_SCORE, new ScoreInfo(collectable, score));
	}
	
	private void ResetScoreMultiplier() {
		scoreMultiplier = 1;
	}

	public void AddScoreMultiplier(int scoreMultiplier) {
		this.scoreMultiplier = scoreMultiplier;
		NotifyEvent(GameStateEventType.SCORE_MULTIPLIER, scoreMultiplier);
    }

    public int GetScoreMultiplier() {
        return scoreMultiplier;
    }
	
	public void CollectItem(CollectableInfo collectable) {
		NotifyEvent(GameStateEventType.ITEM_COLLECTED, collectable);
	}
}

public class PauseState : GameState {
	public PauseState(GameStateManager m) : base(m) {		
		type = GameStateType.PAUSE;
	}
}

public class SkinsMenuState : GameState {
	public SkinsMenuState(GameStateManager m) : base(m) {
		type = GameStateType.SKINS_MENU;
	}
}

public class GiftMenuState : GameState {
	public GiftMenuState(GameStateManager m) : base(m) {
		type = GameStateType.GIFT_MENU;
	}
}

public class GiftScreenState : GameState {
	public GiftScreenState(GameStateManager m) : base(m) {
		type = GameStateType.GIFT_SCREEN;
	}
}

public class ShopState : GameState {
	public ShopState(GameStateManager m) : base(m) {
		type = GameStateType.SHOP;
	}
}

public class SettingsState : GameState {
	public SettingsState(GameStateManager m) : base(m) {
		type = GameStateType.SETTINGS;
	}
}

/// <summary>
/// Shared mutable data for the current run and the saved totals. Its events let UI and game code
/// react to score changes without polling.
/// </summary>
public class GameStateInfo {
		
	public GameStateType CurrentState { 
		get { 
			return _currentState; 
		} 
		// Entering PLAYING always clears TimeIsUp.
		set {
			_currentState = value;
            if (_currentState == GameStateType.PLAYING) {
				TimeIsUp = false;
			}
		}
	}

    int _stageUnlocked;
	
	public int StageNum { get; set; }
	public bool IsStageClear { get; set; }
	
	public bool IsHighscore { get; private set; }
	
	public int ScoreToComplete { get; set; }

	double _totalScore;
	public int TotalScore { get { return (int)_totalScore; } set { _totalScore = value; }}
	public int CurrentGameCoins { get; set; }
	public int TotalCoins { get; set; }
	/// <summary>
	/// Only positive values raise EventOnUnlockedStage. Score = 0 sets it back to 0 silently.
	/// </summary>
	public int StageUnlocked { get { return _stageUnlocked; } set { 
			_stageUnlocked = value;
			if (_stageUnlocked > 0 && EventOnUnlockedStage != null) {
				EventOnUnlockedStage(this);
			}
		} 
	}
	
	/// <summary>
	/// Scores are held as doubles so that overflow can be clamped. For example, int.MaxValue − 5
	/// plus 10 is capped at int.MaxValue. The highscore and stage-completed events fire on every
	/// call while their condition holds, not only on the first crossing.
	/// </summary>
	public void AddScore(int score) {
		_score += score;
		this._totalScore += score;

		if (_score > int.MaxValue) {
			_score = int.MaxValue;
		}
		if (_totalScore > int.MaxValue) {
			_totalScore = int.MaxValue;
		}
		
		if (_score > Highscore) {
			IsHighscore = true;
			if (onHighscoreEvent != null) {
				onHighscoreEvent();
			}
		}
		
		if (_score >= ScoreToComplete && onStageCompletedEvent != null)
			onStageCompletedEvent();
		
		if (score > 0) {
			WaitingForScore = false;  //do not trigger new waiting for score
		}

		if (EventOnScoreChange != null) {
			EventOnScoreChange(this);
		}
	}

    double _score;
	
	public int Score {
		get {
			return (int)_score;
		}
		// A score of 0, including an INITIAL_SCORE of 0 set by PlayingState.Play, clears
		// IsHighscore and StageUnlocked and raises EventOnScoreZero.
		set {
            _score = value;
            if (_score == 0) {
                IsHighscore = false;
				StageUnlocked = 0;	
				if (EventOnScoreZero != null) {
					EventOnScoreZero();
				}
			}
		}
	}

    public int PrevHighscore { get; set; }
	public int Highscore { get; set; }
	
	public int CurrentStageInARow { get; set; }
	public int MaxStagesInARow { get; set; }
	public bool TimeIsUp { get; set; }

	public bool PlayingTutorial { get; set; }
	
	public bool WaitingForScore { get; set; }

    private TutorialType _currentTutorial;

    private GameStateType _currentState = GameStateType.NONE;
	/// <summary>
	/// Tutorial play counts as not playing.
	/// </summary>
	public bool IsPlaying() {
		return CurrentState == GameStateType.PLAYING && !PlayingTutorial;
	}

	public TutorialType CurrentTutorial { get { return _currentTutorial; } set { _currentTutorial = value; } }

	public int CurrentTutorialStep { get; set; }
	
	public bool NewSkinUnlocked { get; set; }

	public int BonusBoxes { get; set; }

	/// <summary>
	/// Only writes the three values into GameStatePrefs. Callers flush them with
	/// GameStatePrefs.Save.
	/// </summary>
	public void Save() {
		GameStatePrefs.SaveMainHighscore(Highscore);
		GameStatePrefs.SaveTotalScore(TotalScore);
		GameStatePrefs.SaveTotalCoins(TotalCoins);
	}
	public event OnStageCompletedHandler onStageCompletedEvent;
	
	public delegate void OnStageCompletedHandler();
	
	public event OnHighscoreHandler onHighscoreEvent;

	public event OnScoreZeroHandler EventOnScoreZero;

	public event System.Action<GameStateInfo> EventOnScoreChange;

	public event System.Action<GameStateInfo> EventOnUnlockedStage;
	
	public delegate void OnHighscoreHandler();
	
	public delegate void OnScoreZeroHandler();
}
