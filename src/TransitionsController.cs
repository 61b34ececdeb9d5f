/*
 * Gives access to the default and flash transitions through one object that persists across
 * scenes.
 */
using UnityEngine;

public class TransitionsController : MonoBehaviour {


	private static TransitionsController _instance = null;
	/// <summary>
	/// Found by tag, or else built from the Transitions/TransitionsController prefab in Resources
	/// and kept across scene loads with DontDestroyOnLoad. The tag is set so that later lookups
	/// find the same object.
	/// </summary>
	public static TransitionsController Instance {
		get {
			if (_instance == null) {
				GameObject gameObject = GameObject.FindGameObjectWithTag("TransitionsController");
				if (gameObject != null) {
					_instance = gameObject.GetComponent<TransitionsController>();
				} else {
					var prefab = Resources.Load("Transitions/TransitionsController", typeof(GameObject)) as GameObject;
					var instance = Instantiate(prefab);
					instance.transform.position = Vector3.zero;
					instance.tag = "TransitionsController";
					instance.name = "TransitionsController";
					DontDestroyOnLoad(instance);
					_instance = instance.GetComponent<TransitionsController>();
				}
			}

			return _instance;
		}
	}

	public Transition DefaultTransition {
		get { return TransitionUIController.Instance; }
	}

	public Transition FlashTransition {
		get { return TransitionFlashUIController.Instance; }
	}
	
}
