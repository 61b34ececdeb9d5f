/*
 * Slides this object down by offsetY with iTween while the game is in the PLAYING state and not in
 * the tutorial, and slides it back to the position recorded in Awake otherwise. The visible flag
 * makes Hide and Show start a tween only when the state changes.
 */
using UnityEngine;

public class HideToBottomOnPlayScript : MonoBehaviour {

	public float offsetY = -50;
	public float animationTime = 0.5f;
	private GameObject target;
	private GameStateInfo gameStateInfo;
	private Vector3 defaultPosition;
	private bool visible = true;

	void Awake() {
		target = this.gameObject;
		defaultPosition = target.transform.position;
	}

	private bool IsPlaying() {
		if(gameStateInfo == null) {
			// The game info is fetched once and cached.
			gameStateInfo = GameStateManager.Instance.GetGameInfo();
		}
		return gameStateInfo.CurrentState == GameStateType.PLAYING && !gameStateInfo.PlayingTutorial;
	}

	void Update() {
		if(gameStateInfo == null) {
			gameStateInfo = GameStateManager.Instance.GetGameInfo();
		}

		// Outside the PLAYING state a visible object is left where it is; a hidden one slides back.
		if(gameStateInfo.CurrentState != GameStateType.PLAYING && visible) {
			return;
		}

		if(IsPlaying()) {
			Hide();
		}

		// In PLAYING with the tutorial running, this brings the object back.
		if(!IsPlaying()) {
			Show();
		}
	}

	private void Hide() {
		if(visible) {
			visible = false;
			// The target is a world position, so the default -50 moves it 50 units down from where
			// it started.
			iTween.MoveTo(target,
			              iTween.Hash(
				"name","Move",
				"position", defaultPosition + new Vector3(0, offsetY, 0),
				"time", animationTime,
				"easetype",iTween.EaseType.easeInOutQuad,
				"delay", 0));
		}
	}
	private void Show() {
		if(!visible) {
			visible = true;
			iTween.MoveTo(target, iTween.Hash("name","Move","position",defaultPosition,"time",animationTime,"easetype",iTween.EaseType.easeInOutQuad,"delay",0));
		}
	}
}
