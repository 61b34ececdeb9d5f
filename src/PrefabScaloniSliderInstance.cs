/*
 * Drives the animated character inside a slider item. Selecting, unselecting and setting the
 * floating state each re-apply the single "Idle" GAF sequence, which plays unless floating; when
 * floating, the clip is stopped. Awake hooks AnimationEnded to the clip's stop event, so an
 * enabled, non-floating character restarts the sequence when it stops. Skin fades switch
 * skinMaterial to hueShader and tween its _Brightness with LeanTween. RevertWhiteFade puts
 * defaultShader back once its fade completes.
 */
using System;
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class PrefabScaloniSliderInstance : PrefabSliderInstance
{
	public GAFMovieClip movieClip;
	private bool floatingState;

	private int hueTweenId = -1;
	private int brightnessTweenId = -1;

	[NonSerialized]
	public Material skinMaterial;
	[NonSerialized]
	public Shader defaultShader;
	[NonSerialized]
	public Shader hueShader;

	public override void Awake()
	{
		base.Awake();
		movieClip.on_stop_play += AnimationEnded;
	}

	public override void OnSelect()
	{
		base.OnSelect();
		UpdateAnimation();
	}

	private void UpdateAnimation()
	{
		bool animMustStop = floatingState;
		// The clip is told to play only when not floating, and a floating clip is also stopped
		// explicitly, so it holds still.
		movieClip.setSequence(GetCurrentAnimationName(), !animMustStop);
		if (animMustStop)
			movieClip.stop();
	}

	public override void OnUnselect()
	{
		base.OnUnselect();
		UpdateAnimation();
	}

	public virtual void SetFloatingState(bool floatingState)
	{
		this.floatingState = floatingState;
		UpdateAnimation();
	}

	private string GetCurrentAnimationName()
	{
		return "Idle";
	}

	public void AnimationEnded(IGAFMovieClip obj)
	{
		if (!enabled)
			return;

		if (!floatingState)
			UpdateAnimation();
	}

	public void FadeSkinToWhite(float time)
	{
		// Starts at the neutral brightness of 0.5 and raises it to 1.
		FadeSkin(0.5f, 1, time, null, null);
	}

	public void RevertWhiteFade(float from, float time)
	{
		if (hueTweenId >= 0)
		{
			LeanTween.cancel(hueTweenId);
			hueTweenId = -1;
		}
		FadeSkin(from, 0.5f, time, obj =>
		{
			PrefabScaloniSliderInstance item = (PrefabScaloniSliderInstance)obj;
			item.skinMaterial.shader = item.defaultShader;
		}, this);
	}

	public void FadeSkin(float from, float to, float time, Action<object> onComplete = null, object onCompleteParam = null)
	{
		skinMaterial.shader = hueShader;
		skinMaterial.SetFloat("_Hue", 0);
		skinMaterial.SetFloat("_Brightness", from);
		skinMaterial.SetFloat("_Contrast", 0.5f);
		skinMaterial.SetFloat("_Saturation", 0.5f);

		// A new fade cancels the running brightness tween, so two tweens never write _Brightness
		// at once.
		if (brightnessTweenId >= 0)
			LeanTween.cancel(brightnessTweenId);
		brightnessTweenId = LeanTween
			.value(gameObject, from, to, time)
			.setOnUpdate((val, obj) =>
			{
				PrefabScaloniSliderInstance item = (PrefabScaloniSliderInstance)obj;
				item.skinMaterial.SetFloat("_Brightness", val);
			}).setOnUpdateParam(this)
			.setEase(LeanTweenType.easeInOutQuad)
			.setOnComplete(onComplete)
			.setOnCompleteParam(onCompleteParam).id;
	}
}
