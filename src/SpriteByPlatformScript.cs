/*
 * Once in Awake, sets the sprite of the SpriteRenderer on this object to iOSSprite on the iPhone
 * player and to defaultSprite on every other platform.
 */
using UnityEngine;

public class SpriteByPlatformScript : MonoBehaviour {

	public Sprite defaultSprite;
	public Sprite iOSSprite;
	private SpriteRenderer spriteRender;

	void Awake() {
		this.spriteRender = GetComponent<SpriteRenderer>();
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			this.spriteRender.sprite = this.iOSSprite;
		}
		else {
			this.spriteRender.sprite = this.defaultSprite;			
		}
	}
}
