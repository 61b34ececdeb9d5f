/*
 * Flash transition found by the TransitionFlashUI tag; it replays the Flash clip on its container
 * and hides the container when it completes.
 */
using UnityEngine;

public class TransitionFlashUIController : TransitionUIController {

	private static TransitionFlashUIController _instance = null;
	public static new TransitionFlashUIController Instance {
		get {
			if (_instance == null) {
				GameObject gameObject = GameObject.FindGameObjectWithTag("TransitionFlashUI");
				if (gameObject != null) {
					_instance = gameObject.GetComponent<TransitionFlashUIController>();
				}
			}
			return _instance;
		}
	}

	public void Flash() {
		this.container.SetActive(true);
		this.animator.Play("Flash", -1, 0);
	}

	//--
	// Events
	//--
	public new void OnCompletedAnimationEvent() {
		this.container.SetActive(false);
	}
}
