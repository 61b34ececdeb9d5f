using System;

/// <summary>
/// Layout of the slider's row of items.
/// </summary>
[Serializable]
public class SliderSettings
{
	// Local distance between two items.
	public float itemsDistance = 3f;
	// Seconds an animated selection takes to pass one item.
	public float timePerItem = 0.15f;
}
