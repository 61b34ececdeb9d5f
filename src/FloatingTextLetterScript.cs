/*
 * Applies one FloatingTextLetterConfig to a letter: font size and color on every Text, and shadow
 * color on every Shadow.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingTextLetterScript : MonoBehaviour {
	public Text[] texts;
	public Shadow[] shadows;

	public void Configure(FloatingTextLetterConfig config) {
		for(int i=0, c=texts.Length; i<c; ++i) {
			Text text = texts[i];
			text.fontSize = config.fontSize;
			text.color = config.textColor;
		}

		for(int i=0, c=shadows.Length; i<c; ++i) {
			Shadow shadow = shadows[i];
			shadow.effectColor = config.shadowColor;
		}
	}
}
