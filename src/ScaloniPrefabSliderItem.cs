/*
 * Adds the character-unlock presentation to a prefab slider item. NEW items get a looping hue
 * cycle on the skin material, and while selected they also get particles and a raise-then-float
 * motion; DEFAULT and LOCKED stop all of that. An Animator stays disabled until PlayGetAnimation
 * or PlayUnlockRandom starts a sequence. OnTranceAnimationCompleted disables it again, resets the
 * item to DEFAULT and notifies the controller. Tween ids are kept so that a new tween of the same
 * kind cancels the running one.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ScaloniPrefabSliderItem : PrefabSliderItem
{
	private PrefabScaloniSliderInstance scaloniSliderInstance;
	private Material skinMaterial;

	public FloatingMov floatingMov;
	public GameObject newCharacterParticles;

	private MenusUIManager menusUIManager;
	private Animator animator;
	public SpriteRenderer whiteSpriteRenderer;
	public ParticleSystem starsParticles;
	private bool randomizing;
	private float currentRandomizeDelay;
	private float randomizeDelay = 0.125f;
	private List<Sprite> randomWhiteSprites;

	private int hueTweenId = -1;
	private int brightnessTweenId = -1;
	private int moveYTweenId = -1;
	
	protected override void Awake()
	{
		base.Awake();
		menusUIManager = MenusUIManager.Instance;
		animator = GetComponent<Animator>();
		// Kept off so the animator drives nothing until an unlock animation is played.
		animator.enabled = false;
		// Reparented so the white sprite follows the character's vertical moves in MoveToY.
		whiteSpriteRenderer.transform.SetParent(prefabContainer);
		whiteSpriteRenderer.transform.localPosition = new Vector3(0, -0.2f, -10);
	}

	public override void Init(IItemToBuy iItemToBuy)
	{
		base.Init(iItemToBuy);
		Skin skin = (Skin) iItemToBuy;
		skinMaterial = skin.skinMaterial;

		// base.Init may already have filled this, because Refresh can call SetAsNew, which does
		// the same lookup.
		if (scaloniSliderInstance == null)
			scaloniSliderInstance = prefabInstance.GetComponent<PrefabScaloniSliderInstance>();
		// AnimationEnded on the instance returns early while the component is disabled.
		scaloniSliderInstance.enabled = true;
	}

	protected override void SetAsNew()
	{
		base.SetAsNew();

		if (scaloniSliderInstance == null)
			scaloniSliderInstance = prefabInstance.GetComponent<PrefabScaloniSliderInstance>();
		scaloniSliderInstance.SetFloatingState(true);

		// Read from Item here because Init only sets skinMaterial after base.Init, and base.Init
		// may call this method first.
		Skin skin = (Skin) Item;
		skinMaterial = skin.skinMaterial;

		skinMaterial.shader = hueShader;
		skinMaterial.SetFloat("_Hue", 0.5f);
		skinMaterial.SetFloat("_Brightness", 0.5f);
		skinMaterial.SetFloat("_Contrast", 0.5f);
		skinMaterial.SetFloat("_Saturation", 0.5f);

		// Hue runs 0 to 1 over 0.75 seconds and restarts at 0 on each clamp loop; the material is
		// passed as the update parameter.
		if (hueTweenId >= 0)
			LeanTween.cancel(hueTweenId);
		hueTweenId = LeanTween.value(gameObject, (val, mat) =>
		{
			Material skinMaterial = (Material)mat;
			skinMaterial.SetFloat("_Hue", val);
		}, 0, 1, 0.75f).setOnUpdateParam(skinMaterial).setLoopClamp().id;

		// Particles show only if the item is already selected; SetSelected switches them later.
		newCharacterParticles.gameObject.SetActive(selected);
	}

	protected override void SetAsDefault()
	{
		floatingMov.stopped = true;
		newCharacterParticles.gameObject.SetActive(false);
		if (scaloniSliderInstance != null)
			scaloniSliderInstance.SetFloatingState(false);

		// Must be cancelled, or the loop keeps overwriting the _Hue of 0 that base.SetAsDefault
		// sets.
		if (hueTweenId >= 0)
		{
			LeanTween.cancel(hueTweenId);
			hueTweenId = -1;
		}
		base.SetAsDefault();
	}

	protected override void SetAsLocked()
	{
		floatingMov.stopped = true;
		newCharacterParticles.gameObject.SetActive(false);
		if (scaloniSliderInstance != null)
			scaloniSliderInstance.SetFloatingState(false);
		base.SetAsLocked();
	}

	public override void SetSelected(bool selected)
	{
		base.SetSelected(selected);

		// Only a selected NEW item rises to 0.15 and then resumes floating; every other case stops
		// floating and lowers the container to 0.
		if (currentState == SliderItemState.NEW && selected)
		{
			newCharacterParticles.gameObject.SetActive(true);
			MoveToY(0.15f, delegate { floatingMov.Resume(); });
		}
		else
		{
			floatingMov.Stop();
			newCharacterParticles.gameObject.SetActive(false);
			MoveToY(0, null);
		}
	}

	private void MoveToY(float localY, Action onCompleteCallback)
	{
		// Cancelling first lets the latest target win; the container also carries the white
		// sprite.
		if (moveYTweenId >= 0)
			LeanTween.cancel(moveYTweenId);
		moveYTweenId = LeanTween.moveLocalY(prefabContainer.gameObject, localY, 0.5f)
			.setOnComplete(onCompleteCallback)
			.setEase(LeanTweenType.easeOutQuad).id;
	}

	public void StartTrance()
	{
		menusUIManager.tranceBackground.SetActive(true);
	}

	public void FadeSkinToWhite(float time)
	{
		FadeSkin(0.5f, 1, time);
	}

	/// <summary>
	/// Cancels the NEW hue loop so it cannot overwrite the _Hue of 0 set by FadeSkin. Brightness
	/// fades from 1 to 0.5, defaultShader returns on completion, and the trance background hides at
	/// once.
	/// </summary>
	public void RevertWhiteFade(float time)
	{
		if (hueTweenId >= 0)
		{
			LeanTween.cancel(hueTweenId);
			hueTweenId = -1;
		}
		FadeSkin(1, 0.5f, time, obj =>
		{
			ScaloniPrefabSliderItem item = (ScaloniPrefabSliderItem)obj;
			item.skinMaterial.shader = item.defaultShader;
		}, this);
		menusUIManager.tranceBackground.SetActive(false);
	}

	private void FadeSkin(float from, float to, float time, Action<object> onComplete = null, object onCompleteParam = null)
	{
		// Neutral values and the start brightness are set before tweening, so the first frame
		// already shows from.
		skinMaterial.shader = hueShader;
		skinMaterial.SetFloat("_Hue", 0);
		skinMaterial.SetFloat("_Brightness", from);
		skinMaterial.SetFloat("_Contrast", 0.5f);
		skinMaterial.SetFloat("_Saturation", 0.5f);

		if (brightnessTweenId >= 0)
			LeanTween.cancel(brightnessTweenId);
		brightnessTweenId = LeanTween
			.value(gameObject, (val, mat) =>
			{
				Material skinMaterial = (Material)mat;
				skinMaterial.SetFloat("_Brightness", val);
			}, from, to, time)
			.setOnUpdateParam(skinMaterial)
			.setEase(LeanTweenType.easeInOutQuad)
			.setOnComplete(onComplete)
			.setOnCompleteParam(onCompleteParam).id;
	}

	public override void PlayGetAnimation()
	{
		base.PlayGetAnimation();
		animator.enabled = true;
		// Layer -1 finds the state by name, and normalized time 0 restarts it on repeated calls.
		animator.Play("Trance", -1, 0);
	}

	public override void PlayUnlockRandom()
	{
		base.PlayGetAnimation();
		animator.enabled = true;
		animator.Play("UnlockRandom", -1, 0);
	}

	public void OnTranceAnimationCompleted()
	{
		// The animator is disabled first; SetAsDefault then stops the hue loop and particles
		// before the controller is told.
		animator.enabled = false;
		SetAsDefault();
		controller.OnTranceAnimationCompleted();
	}

	private void Update()
	{
		if (!randomizing) return;

		// Uses TimeController's delta. Every 0.125 s it shows a random white sprite and steps to
		// the next index if the pick is already shown. With 4 sprites showing index 3 and a pick
		// of 3, (3+1)%4 = 0 is shown.
		currentRandomizeDelay -= TimeController.Instance.DeltaTime;
		if (currentRandomizeDelay <= 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, randomWhiteSprites.Count);
			if (whiteSpriteRenderer.sprite == randomWhiteSprites[randomIndex])
				randomIndex = (randomIndex + 1) % randomWhiteSprites.Count;
			whiteSpriteRenderer.sprite = randomWhiteSprites[randomIndex];
			currentRandomizeDelay = randomizeDelay;
		}
	}

	public void RandomizeWhiteSprites()
	{
		randomizing = true;
		randomWhiteSprites = SkinsManager.Instance.GetRandomsWhiteSprites();
		// A zero delay makes the next Update swap the sprite at once; the character stays hidden
		// meanwhile.
		currentRandomizeDelay = 0;
		if (prefabInstance != null)
			prefabInstance.gameObject.SetActive(false);
		whiteSpriteRenderer.gameObject.SetActive(true);
	}

	public void StopRandomize()
	{
		// Reverses RandomizeWhiteSprites: the sprite is cleared and hidden, and the character is
		// shown again.
		randomizing = false;
		whiteSpriteRenderer.sprite = null;
		whiteSpriteRenderer.gameObject.SetActive(false);
		if (prefabInstance != null)
			prefabInstance.gameObject.SetActive(true);
	}

	public void ActivateAllItems()
	{
		controller.ActivateAllItems();
	}

	public void PlayStarsParticles()
	{
		starsParticles.Play();
	}

	public void PlayStartSound()
	{
		// Each of these methods plays one MasterAudio sound by name.
		MasterAudio.PlaySound("unlock_skin_start_sound");
	}

	public void PlayGetStartSound()
	{
		MasterAudio.PlaySound("unlock_skin_get_start_sound");
	}

	public void PlayExplosionSound()
	{
		MasterAudio.PlaySound("unlock_skin_explosion_sound");
	}

	public void PlayVictorySound()
	{
		MasterAudio.PlaySound("unlock_skin_victory_sound");
	}

	public void PlayVictorySound2()
	{
		MasterAudio.PlaySound("unlock_skin_victory_sound_2");
	}
}
