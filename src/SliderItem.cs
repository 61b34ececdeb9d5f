/*
 * Base slider entry that holds one IItemToBuy and keeps a three-value state in step with it. Init
 * stores the item, lets Refresh choose the state, then unselects. Each state setter records the
 * state and, when the item's Skin has a material, sets its shader and shader values. Subclasses
 * override the setters, selection and animation hooks.
 */
using System;
using UnityEngine;

public class SliderItem : MonoBehaviour
{
	public IItemToBuy Item { get; set; }
	[NonSerialized] public bool selected;
	private MeshRenderer titleTextRenderer;
	[NonSerialized]
	public SliderItemsController controller;

	public Shader defaultShader;
	public Shader hueShader;

	protected SliderItemState currentState;
	protected enum SliderItemState
	{
		DEFAULT,
		NEW,
		LOCKED,
	}

	protected virtual void Awake()
	{
	}

	public virtual void Init(IItemToBuy iItemToBuy)
	{
		Item = iItemToBuy;
		Refresh();
		SetSelected(false);
	}

	private void UpdatePosition()
	{
	}

	public virtual void Refresh()
	{
		// NEW wins over LOCKED. A NEW item that is no longer new and not locked stays NEW, because
		// Refresh never moves it to DEFAULT.
		if (Item.IsNew())
		{
			if (currentState != SliderItemState.NEW)
				SetAsNew();
		}
		else if (Item.IsLocked())
		{
			if (currentState != SliderItemState.LOCKED)
				SetAsLocked();
		}
		else if (currentState != SliderItemState.NEW)
		{
			SetAsDefault();
		}

		UpdatePosition();
	}

	protected virtual void SetAsDefault()
	{
		currentState = SliderItemState.DEFAULT;
		// The cast expects every item to be a Skin; without a material only the state changes.
		Skin skin = (Skin) Item;
		if (skin.skinMaterial == null)
			return;
		skin.skinMaterial.shader = defaultShader;
		skin.skinMaterial.SetFloat("_Hue", 0);
		skin.skinMaterial.SetFloat("_Brightness", 0.5f);
		skin.skinMaterial.SetFloat("_Contrast", 0.5f);
		skin.skinMaterial.SetFloat("_Saturation", 0.5f);
	}

	protected virtual void SetAsNew()
	{
		currentState = SliderItemState.NEW;
		Skin skin = (Skin) Item;
		if (skin.skinMaterial == null)
			return;
		skin.skinMaterial.shader = hueShader;
	}

	protected virtual void SetAsLocked()
	{
		currentState = SliderItemState.LOCKED;
		Skin skin = (Skin) Item;
		if (skin.skinMaterial == null)
			return;
		// Locked values: hue 0, brightness 0.345, contrast 0.197 and saturation 0.
		skin.skinMaterial.shader = hueShader;
		skin.skinMaterial.SetFloat("_Hue", 0);
		skin.skinMaterial.SetFloat("_Brightness", 0.345f);
		skin.skinMaterial.SetFloat("_Contrast", 0.197f);
		skin.skinMaterial.SetFloat("_Saturation", 0);
	}

	public virtual void SetSelected(bool selected)
	{
		this.selected = selected;
		if (titleTextRenderer != null)
			titleTextRenderer.enabled = selected;
	}

	public virtual void PlayGetAnimation()
	{
		
	}

	public virtual void PlayUnlockRandom()
	{
	}
}
