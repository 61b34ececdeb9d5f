/*
 * On each enable, it shows a random window sprite and records the chosen index in the global int
 * value "Skin.Jimmy.Windows".
 */
using UnityEngine;

public class JimmyBackgroundFloorScript : MonoBehaviour 
{
	public Sprite[] windowSprites;
	public SpriteRenderer windows;

	private void OnEnable()
	{
		Init();
	}
	
	private void Init()
	{
		int index = Random.Range(0, windowSprites.Length);
		windows.sprite = windowSprites[index % windowSprites.Length];
		// The stored value is the raw random index, so it matches the sprite shown.
		Global.Instance.SetIntValue("Skin.Jimmy.Windows", index);
	}
}
