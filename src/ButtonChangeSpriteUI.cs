/*
 * Swaps an Image between sprites[0] (released) and sprites[1] (pressed) in response to pointer
 * events. The pressed flag turns repeated down or up events into no-ops. Leaving the button while
 * pressed restores the released sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonChangeSpriteUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public Image image;
	public Sprite[] sprites;

	private bool pressed = false;

	public void SetLocked(bool locked) {
		
	}
	
	public bool IsLocked() {
		return false;
	}
	
	public void OnButtonClick() {
		
	}
	
	public void OnPointerEnter(PointerEventData eventData) {
		if(pressed) {
			OnPointerDown(eventData);
		}
	}
	public void OnPointerExit(PointerEventData eventData) {
		if(pressed) {
			OnPointerUp(eventData);
		}
	}
	public void OnPointerDown(PointerEventData eventData) {
		if(pressed) return;
		pressed = true;
		
		// Needs at least two entries in sprites.
		image.sprite = sprites[1];
	}
	public void OnPointerUp(PointerEventData eventData) {
		if(!pressed) return;
		pressed = false;

		image.sprite = sprites[0];
	}
}
