/*
 * Builds one letter object from letterPrefab for each character of text under container, and plays
 * the "Swing" animator state on the letters one after another. CreateText runs lazily from Start,
 * PlayAnimation or StopAnimation, and the init flag makes it run once. PlayAnimation spaces the
 * letters by delayBetweenLetters of unscaled time, and StopAnimation freezes the letters by
 * disabling every animator.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextScript : MonoBehaviour {

	public string text; 
	public RectTransform container;
	public GameObject letterPrefab;
	
	public float delayBetweenLetters = 0.1f;
	public float speedScale = 1f;
	public bool playAnimationOnEnable;

	public bool useTextConfig;
	public FloatingTextLetterConfig textConfig;

	private List<Animator> letters = new List<Animator>();
	private bool init;

	private bool playingAnimation;

	void Start() {
		if(!init) {
			CreateText();
		}
	}

	/// <summary>
	/// On first activation OnEnable runs before Start, so PlayAnimation builds the letters itself.
	/// </summary>
	void OnEnable() {
		if(playAnimationOnEnable) {
			PlayAnimation();
		}
	}

	private void CreateText() {
		letters.Clear();
		// clear existing text letters
		for(int i=0; i<container.childCount; ++i) {
			// Unity's Destroy waits until the end of the frame, so childCount does not shrink
			// while this loop runs.
			Destroy(container.GetChild(i).gameObject);
		}

		for(int i=0; i<text.Length; ++i) {
			GameObject letterGo = Instantiate(letterPrefab);
			letterGo.name = "Letter_" + i;

			// set a same text config to all letters
			if(useTextConfig) {
				FloatingTextLetterScript letterScript = letterGo.GetComponent<FloatingTextLetterScript>();
				if(letterScript != null) {
					letterScript.Configure(textConfig);
				}
			}

			Text[] texts = letterGo.GetComponentsInChildren<Text>();
			for(int j=0; j<texts.Length; ++j) {
				// Every Text in a letter shows the same character, so "GO" gives Letter_0 showing
				// "G" and Letter_1 showing "O".
				texts[j].text = text[i].ToString();
			}

			letters.Add(letterGo.GetComponent<Animator>());
			letterGo.transform.SetParent(container, true);
			// The parent is set while keeping world position, so the scale is reset afterwards.
			letterGo.transform.localScale = Vector3.one;
		}
		init = true;
	}

	public void PlayAnimation() {
		playingAnimation = true;
		if(!init) {
			CreateText();
		}
		StartCoroutine(PlayAnimationCo());
	}
	private IEnumerator PlayAnimationCo() {
		for(int i=0; i<letters.Count; ++i) {
			Animator anim = letters[i];
			anim.enabled = true;
			anim.speed = speedScale;
			// Layer -1 and normalized time 0 restart the state from its beginning.
			anim.Play("Swing", -1, 0);
			// Uses real time so a paused timeScale does not stall it; with five letters at 0.1,
			// the last starts 0.4 seconds after the first.
			yield return new WaitForSecondsRealtime(delayBetweenLetters);
		}
	}
	public void StopAnimation() {
		playingAnimation = false;
		if(!init) {
			CreateText();
		}
		for(int i=0; i<letters.Count; ++i) {
			Animator anim = letters[i];
			anim.enabled = false;
		}
	}
}
