using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The slider's row of items: one slot (a copy of itemPrefab, a SliderItem) per item, side by side,
/// the selected one in the centre. Dragging moves the row; a selection snaps to an item.
/// </summary>
public class SliderItemsController : MonoBehaviour
{
	public GameObject itemPrefab;
	public List<MeshRenderer> toAnimateColor2 = new List<MeshRenderer>();

	[NonSerialized] public int selectedIndex;

	public event Action<IItemToBuy> onChangeSelectedItemEvent;
	public event Action EventTranceAnimationCompleted;

	private SliderSettings settings = new SliderSettings();
	private List<SliderItem> sliderItems = new List<SliderItem>();
	// Row position in items: 0 centres the first item, 1.5 lies between the second and the third.
	private float position;
	private float targetPosition;
	private bool moving;

	public int ItemCount { get { return sliderItems.Count; } }

	public void Configure(SliderSettings settings)
	{
		this.settings = settings;
	}

	/// <summary>
	/// Slots are made once and given the new items on later calls.
	/// </summary>
	public void Init(List<IItemToBuy> items)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (i == sliderItems.Count)
			{
				SliderItem slot = Instantiate(itemPrefab).GetComponent<SliderItem>();
				slot.transform.SetParent(transform);
				slot.transform.localScale = Vector3.one;
				slot.controller = this;
				sliderItems.Add(slot);
			}
			sliderItems[i].Init(items[i]);
		}
		UpdatePositions();
	}

	/// <summary>
	/// Drags the row by delta items; a positive delta goes towards the first item.
	/// </summary>
	public void Move(float delta)
	{
		moving = false;
		position = Mathf.Clamp(position - delta, 0, ItemCount - 1);
		UpdatePositions();
		int index = Mathf.RoundToInt(position);
		if (index != selectedIndex)
			Select(index, true);
	}

	/// <summary>
	/// Snaps to the item nearest the row position: dir -1 the next one, 1 the previous one, 0 the
	/// closest.
	/// </summary>
	public void SelectNearest(int dir, bool animate)
	{
		int index = dir < 0 ? Mathf.CeilToInt(position) : dir > 0 ? Mathf.FloorToInt(position) : Mathf.RoundToInt(position);
		SelectItem(index, animate, true);
	}

	public void SelectItem(int index, bool animate, bool notify)
	{
		float animationTime;
		SelectItem(index, out animationTime, animate, notify);
	}

	/// <summary>
	/// animationTime is how long the row takes to reach the item (0 without animation). With notify,
	/// onChangeSelectedItemEvent is raised.
	/// </summary>
	public void SelectItem(int index, out float animationTime, bool animate, bool notify)
	{
		targetPosition = index;
		animationTime = animate ? Mathf.Abs(index - position) * settings.timePerItem : 0;
		moving = animate;
		if (!animate)
		{
			position = index;
			UpdatePositions();
		}
		Select(index, notify);
	}

	public int GetIndexByID(string id)
	{
		for (int i = 0; i < sliderItems.Count; i++)
		{
			if (sliderItems[i].Item.GetID() == id)
				return i;
		}
		return -1;
	}

	public void Reselect()
	{
		sliderItems[selectedIndex].SetSelected(true);
	}

	public void Refresh()
	{
		for (int i = 0; i < sliderItems.Count; i++)
			sliderItems[i].Refresh();
	}

	/// <summary>
	/// The get and unlock animations show the selected item alone until ActivateAllItems (an event of
	/// the animation) or their end.
	/// </summary>
	public void PlayGetAnimation()
	{
		ShowSelectedOnly();
		sliderItems[selectedIndex].PlayGetAnimation();
	}

	public void PlayUnlockRandom()
	{
		ShowSelectedOnly();
		sliderItems[selectedIndex].PlayUnlockRandom();
	}

	/// <summary>
	/// Called by the item whose get or unlock animation has ended.
	/// </summary>
	public void OnTranceAnimationCompleted()
	{
		ActivateAllItems();
		if (EventTranceAnimationCompleted != null)
			EventTranceAnimationCompleted();
	}

	public void ActivateAllItems()
	{
		for (int i = 0; i < sliderItems.Count; i++)
			sliderItems[i].gameObject.SetActive(true);
	}

	void ShowSelectedOnly()
	{
		for (int i = 0; i < sliderItems.Count; i++)
			sliderItems[i].gameObject.SetActive(i == selectedIndex);
	}

	void Update()
	{
		if (!moving)
			return;
		position = Mathf.MoveTowards(position, targetPosition, Time.deltaTime / settings.timePerItem);
		moving = position != targetPosition;
		UpdatePositions();
	}

	void Select(int index, bool notify)
	{
		if (selectedIndex != index && selectedIndex < sliderItems.Count)
			sliderItems[selectedIndex].SetSelected(false);
		selectedIndex = index;
		sliderItems[index].SetSelected(true);
		if (notify && onChangeSelectedItemEvent != null)
			onChangeSelectedItemEvent(sliderItems[index].Item);
	}

	void UpdatePositions()
	{
		for (int i = 0; i < sliderItems.Count; i++)
			sliderItems[i].transform.localPosition = new Vector3((i - position) * settings.itemsDistance, 0, 0);
	}
}
