/*
 * Tracks a combo bar that fills as the game score rises and drains over time, and raises a score
 * multiplier while the bar is full. Score-change events from the game info add to the bar,
 * LateUpdate drains it only while playing, and a zero-score event resets all combo state. Each
 * multiplier change goes both to the game state manager and to the HUD.
 */
using UnityEngine;

public class ComboController : MonoBehaviour {

	public float scoreIncrement = 0.1f;
	public float timeToClearBar = 2f;

    public float timeToLoseMultiplier = 2f;

	private GameStateInfo gameInfo;
	private int scoreMultiplier = 1;
	private int currentScore = 0;
	private float fillAmount = 0f;
    

	private HudUIController hudController;
	// Use this for initialization
	void Start () {
		gameInfo = GameStateManager.Instance.GetGameInfo();
		gameInfo.EventOnScoreChange += HandleScoreChanged;
		gameInfo.EventOnScoreZero += HandleOnScoreZero;

		hudController = HudUIController.Instance;
		HandleOnScoreZero();
	}

	void LateUpdate()
	{
		if (gameInfo.CurrentState != GameStateType.PLAYING)
		{
			return;
		}
		if (fillAmount <= 0f)
		{
			return;
		}

	    // While the multiplier is 1 the bar empties over timeToClearBar seconds; once it is above
	    // 1, timeToLoseMultiplier sets how long the player has before losing it.
	    var timeToClear = scoreMultiplier <= 1 ? timeToClearBar : timeToLoseMultiplier;
        // With a delta of 0.5 and 2 seconds to clear, the bar loses 0.25 this frame.
        var progress = TimeController.Instance.DeltaTime * 1f / timeToClear;
		fillAmount -= progress;
		if (fillAmount <= 0)
		{
			fillAmount = 0;
            
			if (scoreMultiplier > 1)
			{
				scoreMultiplier = 1;
				GameStateManager.Instance.AddScoreMultiplier(scoreMultiplier);
				hudController.UpdateScoreMultiplier(scoreMultiplier);
			}
		} 
		hudController.UpdateBarProgress(fillAmount, scoreMultiplier > 1);
	}

	private void HandleOnScoreZero()
	{
	    scoreMultiplier = 1;
	    fillAmount = 0f;
	    currentScore = 0;
		hudController.UpdateScoreMultiplier(scoreMultiplier);
		hudController.UpdateBarProgress(fillAmount, false);
	}

	void HandleScoreChanged (GameStateInfo obj)
	{
		// Only the score gained since the last event counts: going from 10 to 15 with an increment
		// of 0.1 adds 0.5.
		var scoreDelta = (gameInfo.Score - currentScore) * scoreIncrement;
		fillAmount +=  scoreDelta;
		// While a multiplier is active, every score gain refills the bar and raises the multiplier
		// by one more.
		if (fillAmount >= 1f || scoreMultiplier > 1)
		{
			fillAmount = 1f;
			if (scoreMultiplier <= 1)
			{
				CameraController.Instance.Flash(0.2f, 0.4f);
			}

			scoreMultiplier ++;
			GameStateManager.Instance.AddScoreMultiplier(scoreMultiplier);
			hudController.UpdateScoreMultiplier(scoreMultiplier);
		}
		hudController.UpdateBarProgress(fillAmount, scoreMultiplier > 1);
		currentScore = gameInfo.Score;
	}
}
