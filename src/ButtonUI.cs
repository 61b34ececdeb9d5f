/*
 * Gives a button a pressed look by moving content down by onPressMovementY and switching
 * contentIcon to icons[1], and undoes both on release. OnButtonClick raises onClick. If the
 * pointer leaves while pressed, the button is released visually but held is set, so coming back in
 * presses it again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ButtonUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
	public RectTransform content;
	public Image contentIcon;
	public Sprite[] icons;
	
	private bool pressed = false;
	// Set while the pointer that pressed the button is held outside it.
	private bool held = false;
	private float onPressMovementY = 7;

	public bool checkButtonInteractable;
	public Button button;

	public event Action<ButtonUI> onClick = null;
	
	public void SetLocked(bool locked) {
		
	}
	
	public bool IsLocked() {
		return false;
	}
	
	public void OnButtonClick() {
		if(null != onClick) {
			onClick(this);
		}
	}
	
	public void OnPointerEnter(PointerEventData eventData) {
		if(held) {
			OnPointerDown(eventData);
		}
	}
	public void OnPointerExit(PointerEventData eventData) {
		if(pressed) {
			OnPointerUp(eventData);
			// Set after OnPointerUp, because OnPointerUp clears held.
			held = true;
		}
	}
	public void OnPointerDown(PointerEventData eventData) {
		// When checkButtonInteractable is set, a button that is not interactable ignores presses.
		if(checkButtonInteractable && !button.interactable) {
			return;
		}
		// The guard keeps each press and release to one move, so content always returns to its
		// starting position.
		if(pressed) return;
		pressed = true;
		
		if(content != null) {
			Vector2 pos = content.anchoredPosition;
			pos.y -= onPressMovementY;
			content.anchoredPosition = pos;
		}
		if(contentIcon != null) {
			contentIcon.sprite = icons[1];
		}
	}
	public void OnPointerUp(PointerEventData eventData) {
		// Cleared before the interactable check, so any release ends the held state.
		held = false;
		if(checkButtonInteractable && !button.interactable) {
			return;
		}
		if(!pressed) return;
		pressed = false;
		
		if(content != null) {
			Vector2 pos = content.anchoredPosition;
			pos.y += onPressMovementY;
			content.anchoredPosition = pos;
		}
		if(contentIcon != null) {
			contentIcon.sprite = icons[0];
		}
	}
}
