/*
 * Roulette slot showing a prize. Selecting swaps the plain text and icon for their highlighted
 * versions and plays a sound, and the lights animation plays only when playAnimation is set. After
 * Win, Update flips the highlight on and off every 0.12 seconds of controller time until
 * SetSelected is called again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoulettePrizeScript : MonoBehaviour {

	public RoulettePrize prize;

	public Text text;
	public Image icon;
	public Image iconHighlight;

	public Image hightlightBg;
	public Text hightlightText;

	private bool win = false;
	private float currentWinDelay = 0;
	private float winDelay = 0.12f;

	private bool selected = false;

	public Animator lightsAnimator;
	[NonSerialized]
	public bool playAnimation;

	void Awake(){
		Init();
	}

	private void Init()
	{
		// Only coin prizes get their amount written into both labels.
		if(prize.type == RoulettePrizeType.COINS){
			text.text = prize.amount.ToString();
			hightlightText.text = prize.amount.ToString();
		}

		SetSelected(false);
	}

	public void Reset(){
		SetSelected(false);
	}

	public void SetSelected(bool selected){
		InternalSetSelected(selected);
		// Any selection change stops the win blinking.
		win = false;

		if(selected && playAnimation){
			lightsAnimator.Play("ActiveAlpha",-1,0);
		}

		if (selected) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound("menu_roulette_panel_highlight_sound");
		}
	}

	private void InternalSetSelected(bool selected){
		hightlightBg.enabled = selected;
		// The optional highlight label and icon are swapped only when assigned; the plain ones are
		// then shown when not selected.
		if(hightlightText != null) {
			hightlightText.enabled = selected;
			text.enabled = !selected;
		}
		if(iconHighlight != null) {
			iconHighlight.enabled = selected;
			icon.enabled = !selected;
		}
		this.selected = selected;
	}

	public void Win(){
		win = true;
		// Starting at zero makes the first toggle happen on the next frame.
		currentWinDelay = 0f;
	}

	void Update() {

		if(!win)
			return;

		// The game's TimeController delta time is used, so the blinking follows its time scale and
		// not Unity's frame time.
		currentWinDelay -= TimeController.Instance.DeltaTime;

		if(currentWinDelay <= 0){

			InternalSetSelected(!selected);

			if(selected && playAnimation){
				lightsAnimator.Play("Active",-1,0);
			}

			currentWinDelay = winDelay;
		}
	}
}
