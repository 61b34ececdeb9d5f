/*
 * Serializable font size, text colour and shadow colour settings for floating text letters.
 */
using UnityEngine;

[System.Serializable]
public class FloatingTextLetterConfig
{
	public int fontSize;
	public Color textColor;
	public Color shadowColor;
}
