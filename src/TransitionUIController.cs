/*
 * Screen transition driven by an Animator. Show plays the Show clip and remembers a callback,
 * OnSwitchAnimationEvent hands control to that callback, Hide plays the Hide clip, and
 * OnCompletedAnimationEvent makes the transition invisible again. Its instance is found by the
 * TransitionUI tag.
 */
using System;
using UnityEngine;

public interface Transition {
	void Show(Action<Transition> onSwitchCallback, float speed = 1);
	void OnSwitchAnimationEvent();
	void Hide();
	void OnCompletedAnimationEvent();
}

public class TransitionUIController : MonoBehaviour, Transition {

	private static TransitionUIController _instance = null;
	public static TransitionUIController Instance {
		get {
			if (_instance == null) {
				GameObject gameObject = GameObject.FindGameObjectWithTag("TransitionUI");
				if (gameObject != null) {
					_instance = gameObject.GetComponent<TransitionUIController>();
				}
			}
			return _instance;
		}
	}

	public Animator animator;
	public CanvasGroup canvasGroup;
	
	private Action<Transition> onSwitchCallback;

	public string showSound;
	public string hideSound;
	public GameObject container;

	//---
	// Métodos unity
	//--
	private void Awake() {
		if (this.container == null) {
			this.container = this.gameObject;
		}

		if (this.animator == null) {
			this.animator = this.GetComponent<Animator>();
		}
		if (this.canvasGroup == null) {
			this.canvasGroup = this.GetComponent<CanvasGroup>();
		}
		// Starts invisible; only Show raises the alpha to 1.
		this.canvasGroup.alpha = 0;
	}

	//--
	// Métodos de utilidad
	//--
	public void Show(Action<Transition> onSwitchCallback, float speed = 1) {
		this.onSwitchCallback = onSwitchCallback;

		this.canvasGroup.alpha = 1;
		this.container.SetActive(true);
		this.animator.speed = speed;
		this.animator.Play("Show", -1, 0);
		if (!string.IsNullOrEmpty(this.showSound)) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound(this.showSound);
		}
	}

	/// <summary>
	/// The callback receives this transition and must call Hide itself; with no callback, the
	/// transition hides at once.
	/// </summary>
	public void OnSwitchAnimationEvent() {
		if (this.onSwitchCallback != null) {
			this.onSwitchCallback(this);
		} else {
			this.Hide();
		}
	}

	public void Hide() {
		this.animator.Play("Hide", -1, 0);
		if (!string.IsNullOrEmpty(this.hideSound)) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound(this.hideSound);
		}
	}
	
	//--
	// Events
	//--
	public void OnCompletedAnimationEvent() {
		this.canvasGroup.alpha = 0;
		this.container.SetActive(false);
	}


}
