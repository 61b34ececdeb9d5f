/*
 * Gift button panel that polls a countdown every frame, for the roulette gift when isRoullete is
 * set and the free gift otherwise. When time has run out it shows the ready look, makes the button
 * interactable and plays "Get"; otherwise it gives its images disabledMaterial, shows the
 * remaining time and plays "Timer". SetEnabled switches the animator and particles, and readiness
 * toggles particles only while enabled.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GiftPanelScript : MonoBehaviour {

	public Text timer;
	private TimeSpan currentRemainingTime;
	public Animator animator;
	public ParticleSystem particles;
	public bool isRoullete;

	private Image[] sprites;

	public Material disabledMaterial;
	public Color readyTextColor;
	public Color notReadyTextColor;
	public Button button;

	private float timeSinceActivated = 0;
	private bool isReady = true;
	private bool isEnabled = true;

	public Image[] Sprites
	{
		get{
			if(sprites == null){
				// Includes inactive children and is filled once on first use.
				sprites = GetComponentsInChildren<Image>(true);
			}
			return sprites;
		}
	}

	public bool IsReady{
		get{
			return isReady;
		}
	}

	void Awake () {
		
	}
	
	void OnEnable(){
		timeSinceActivated = 0;
	}

	public void SetEnabled(bool enabled){
		animator.enabled = enabled;
		if(particles != null){
			particles.gameObject.SetActive(enabled);
		}
		isEnabled = enabled;
	}

	private void SetReady(bool isReady){
		for(int i=0 ; i < Sprites.Length ; i++){
			// Reading Sprites in the loop condition fills the cache, so the field is set by the
			// time it is read here.
			Image sprite = sprites[i];
			sprite.material = isReady ? null : disabledMaterial;
		}
		timer.color = isReady ? readyTextColor : notReadyTextColor;
		this.isReady = isReady;
		if(button != null){
			button.interactable = this.isReady;
		}
	}


	// Update is called once per frame
	public void Update () {
		TimeSpan remaining = isRoullete ? GameStateManager.Instance.GetRouletteGiftRemainingTime() : GameStateManager.Instance.GetFreeGiftRemainingTime();
		if(remaining.Ticks <= 0){
			if(isEnabled && particles != null && !particles.gameObject.activeSelf)
			{
				particles.gameObject.SetActive(true);
			}

			// Materials and colours change only when readiness flips, not every frame.
			if(!isReady){
				SetReady(true);
			}
			animator.Play("Get");
		}
		else{
			if(isEnabled && particles != null && particles.gameObject.activeSelf)
			{
				particles.gameObject.SetActive(false);
			}

			if(isReady){
				SetReady(false);

			}
			animator.Play("Timer");
			// The text is rebuilt only when the remaining time differs from the last frame.
			if(currentRemainingTime != remaining){
				timer.text = Utils.RemainingTimeToString(remaining);
			}
			currentRemainingTime = remaining;
			timeSinceActivated += TimeController.Instance.DeltaTime;

			
		}
	}

}
