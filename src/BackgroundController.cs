/*
 * Activates one randomly picked background and hides the others; SetVisible then toggles only that
 * one.
 */
using UnityEngine;

/// <summary>
/// Holds the stage backgrounds; one at a time is active.
/// </summary>
public class BackgroundController : MonoBehaviour
{
	public static BackgroundController Instance { get; private set; }

	public BackgroundScript[] backgrounds;

	BackgroundScript current;

	void Awake()
	{
		Instance = this;
	}

	public BackgroundScript SelectRandomBackground()
	{
		current = backgrounds[Random.Range(0, backgrounds.Length)];
		for (int i = 0; i < backgrounds.Length; i++)
			backgrounds[i].gameObject.SetActive(backgrounds[i] == current);
		return current;
	}

	public void SetVisible(bool visible)
	{
		// Before any selection there is no current background, so this does nothing.
		if (current != null)
			current.gameObject.SetActive(visible);
	}
}
