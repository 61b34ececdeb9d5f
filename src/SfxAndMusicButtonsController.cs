/*
 * Keeps the sound-effects and music toggle buttons in step with the stored off flags in
 * GameStatePrefs. Awake paints both buttons from the saved values, and each toggle flips its flag
 * first and then repaints its button from the new value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SfxAndMusicButtonsController: MonoBehaviour
{
	/// <summary>
	/// Each sprite array must hold four entries in this order: on, on pressed, off, off pressed. An
	/// array with fewer entries throws in SetButtonState.
	/// </summary>
	private const int SPRITE_ON = 0;
	private const int SPRITE_ON_PRESSED = 1;
	private const int SPRITE_OFF = 2;
	private const int SPRITE_OFF_PRESSED = 3;

	public Button sfxButton;
	public Sprite[] sfxButtonSprites;
	public Button musicButton;
	public Sprite[] musicButtonSprites;

	private void Awake()
	{
		this.SetButtonState(this.sfxButton, GameStatePrefs.SfxOff, sfxButtonSprites);		
		this.SetButtonState(this.musicButton, GameStatePrefs.MusicOff, musicButtonSprites);		
	}

	public void ToggleSfxButton()
	{
		GameStatePrefs.SfxOff = !GameStatePrefs.SfxOff;
		this.SetButtonState(this.sfxButton, GameStatePrefs.SfxOff, sfxButtonSprites);		
	}

	public void ToggleMusicButton()
	{
		GameStatePrefs.MusicOff = !GameStatePrefs.MusicOff;
		this.SetButtonState(this.musicButton, GameStatePrefs.MusicOff, musicButtonSprites);		
	}

	private void SetButtonState(Button button, bool isOff, Sprite[] buttonSprites)
	{
		// SpriteState is a struct, so this edits a copy that only takes effect when it is assigned
		// back below. The target Image also gets the on or off sprite directly, because
		// SpriteState has no slot for the resting look.
		SpriteState spriteState = button.spriteState;
		spriteState.highlightedSprite = isOff ? buttonSprites[SPRITE_OFF] : buttonSprites[SPRITE_ON];
		spriteState.disabledSprite = isOff ? buttonSprites[SPRITE_OFF] : buttonSprites[SPRITE_ON];
		spriteState.pressedSprite = isOff ? buttonSprites[SPRITE_OFF_PRESSED] : buttonSprites[SPRITE_ON_PRESSED];
		(button.targetGraphic as Image).sprite = spriteState.highlightedSprite;
		button.spriteState = spriteState;
	}
}
