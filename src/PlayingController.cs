using System.Collections;
using UnityEngine;

/// <summary>
/// Starts each run when PLAYING plays: a new run creates the stage if none is up and spawns the
/// player at its start; a continue restarts the current block and respawns the player there.
/// </summary>
public class PlayingController : MonoBehaviour, IGameStateObserver
{
	void Start()
	{
		GameStateManager.Instance.AttachObserver(GameStateType.PLAYING, this);
	}

	public void OnGameStatePlay(GameStateType type)
	{
		StartCoroutine(StartRun(GameStateManager.Instance.PreviousGameState == GameStateType.CONTINUE_MENU));
	}

	IEnumerator StartRun(bool isContinue)
	{
		StageController stages = StageController.Instance;
		if (stages.CurrentStage == null)
		{
			stages.CreateStage();
			isContinue = false;
			// The new stage lays out its first block in its Start.
			yield return null;
		}
		else if (isContinue)
		{
			stages.ContinueGame();
			stages.RestartAfterContinue();
		}
		PlayerController.Instance.RestartPlayer(isContinue, stages.GetPlayerStartPosition());
	}

	public void OnGameStateInit(GameStateType type) {}

	public void OnGameStateStop(GameStateType type) {}

	public void OnGameStatePause(GameStateType type) {}

	public void OnGameStateResume(GameStateType type) {}

	public void OnGameStateEvent(GameStateType type, GameStateEventType ev, object arg) {}
}
