/*
 * Groups the elements of one tutorial step with the anchor for the pointing hand. Activate and
 * Deactivate forward to every element, and the isActive flag makes a repeated call do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour {

	public TutorialElementScript[] elements;
	
	public Transform handPosition;

	private bool isActive;

	public bool IsActive {
		get { return this.isActive; }
	}

	public void Init() {
		this.isActive = false;
		for (int i = 0; i < this.elements.Length; i++) {
			var element = this.elements[i];
			element.Init();
		}
	}

	public void Activate() {
		if (this.isActive) {
			return;
		}
		this.isActive = true;
		for (int i = 0; i < this.elements.Length; i++) {
			var element = this.elements[i];
			element.Activate();
		}
	}

	public void Deactivate() {
		if (!this.isActive) {
			return;
		}
		this.isActive = false;
		for (int i = 0; i < this.elements.Length; i++) {
			var element = this.elements[i];
			element.Deactivate();
		}
	}
}
