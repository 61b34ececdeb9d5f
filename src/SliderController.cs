/*
 * Wraps a SliderItemsController as a scrolling item picker, turning mouse or touch drags inside a
 * vertical screen band into horizontal moves, letting them coast with decaying inertia after
 * release, then snapping to the nearest item. Selection changes and buy requests are passed on as
 * events, and the buy button is locked for items that are locked or already bought. Input is gated
 * by InputEnable and TutorialEnable, and disabling it clears the drag state. Awake subscribes to
 * the controller, and Init must supply the item list before buying or reading the selection.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class SliderController : MonoBehaviour
{
	public delegate void OnBuyItemHandler(IItemToBuy item);

	public delegate void OnChangeSelectedItemHandler(IItemToBuy item);

	public SliderItemsController itemsController;
	public ButtonUI buyButton;

	public Color	errorTextColor			= Color.white;

	public bool		showArrows				= true;

	private List<IItemToBuy>						items;

	public event OnBuyItemHandler					onBuyItemEvent;
	public event OnChangeSelectedItemHandler		onChangeSelectedItemEvent;

	public Action EventOnTranceAnimationCompleted;

	private bool		_inputEnable;
	private bool		_tutorialEnable;
	private float 		maxTouchYPosition = 0.75f;
	private float 		minTouchYPosition = 0.2f;

	public bool InputEnable
	{
		// Input counts as enabled only when it is set and no tutorial is active.
		get	{	return _inputEnable && !_tutorialEnable;	}
		set
		{
			// Drag state is reset only when effective input goes from on to off, so stale touch or
			// inertia values cannot move the slider when input returns.
			if (InputEnable && !value)
			{
				OnDisableInput();
			}
			_inputEnable	= value;
		}
	}

	public bool TutorialEnable
	{
		get { return _tutorialEnable; }
		set
		{
			if (value && InputEnable)
			{
				OnDisableInput();
			}
			_tutorialEnable = value;
		}
	}

	private void HandleChangeSelectedItems(IItemToBuy item)
	{
		if (onChangeSelectedItemEvent != null)
		{
			onChangeSelectedItemEvent(item);
		}

		if (buyButton == null)
		{
			return;
		}
		
		// Locked and bought items both lock the button, so only an unlocked, unbought item can be
		// bought.
		if (item.IsLocked())
		{
			buyButton.SetLocked(true);
		}
		else if (item.IsBought())
		{
			buyButton.SetLocked(true);
		}
		else 
		{
			buyButton.SetLocked(false);
		}
	}

	public void ConfigureBuyButton(ButtonUI btn)
	{
		buyButton = btn;
		buyButton.onClick += HandleBuyButtonClick;
	}

	void HandleTranceAnimationCompleted()
	{
		if(EventOnTranceAnimationCompleted != null)
		{
			EventOnTranceAnimationCompleted();
		}
	}

	void Awake()
	{
		// The fields start as fractions of screen height and become pixel bounds here; on a
		// 1000-pixel-high screen, drags count only between y 200 and 750.
		minTouchYPosition = Screen.height * minTouchYPosition;
		maxTouchYPosition = Screen.height * maxTouchYPosition;
		itemsController.onChangeSelectedItemEvent += HandleChangeSelectedItems;
		itemsController.EventTranceAnimationCompleted += HandleTranceAnimationCompleted;
	}

	public void Configure(SliderSettings settings)
	{
		itemsController.Configure(settings);
	}

	public void AddRenderToAnimateColor(MeshRenderer rend)
	{
		itemsController.toAnimateColor2.Add(rend);
	}
	
	public void Init(List<IItemToBuy> items)
	{
		this.items = items;
		itemsController.Init(items);
	}
    
	public void Show()
	{
		gameObject.SetActive(true);
        itemsController.Reselect();
        itemsController.Refresh();
	}

	public void Refresh() {
		itemsController.Reselect();
		itemsController.Refresh();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private Vector3 prevMousePosition;
	private bool prevTouching;
	private float prevDeltaX		= 0;
	private bool inertia;
	/// <summary>
	/// Returns this frame's horizontal drag in viewport units and reports through touchReleased
	/// when a drag or its inertia has ended.
	/// </summary>
	private float UpdateMovingDirectionSwipeNEW(out bool touchReleased)
	{
		touchReleased = false;

		bool touching = Input.GetMouseButton(0);
		bool begin = Input.GetMouseButtonDown(0);

		// A pointer outside the band is treated as not touching, so leaving the band ends the drag
		// like a release.
		if (Input.mousePosition.y > maxTouchYPosition || Input.mousePosition.y < minTouchYPosition)
        {
            touching = false;
            begin = false;
        }

        float deltaX = 0;
		if (touching)
		{
			inertia			= false;
			Vector3 pos		= Camera.main.ScreenToViewportPoint(Input.mousePosition);
			if (!begin && prevTouching)
			{
				// The first frame of a touch in the band yields zero, so a stale previous
				// position cannot cause a jump.
				deltaX = pos.x - prevMousePosition.x;
			}
			prevMousePosition	= pos;
		}

		touchReleased		= prevTouching && !touching;
		if (touchReleased && !touching)
		{
			inertia = true;
		}

		if (inertia)
		{
			// Inertia shrinks the last delta by 10% per frame: 0.15 becomes 0.135, 0.1215, 0.109,
			// then 0.098, which is below 0.1 and ends it. It also stops when coasting past the
			// first or last item.
			deltaX = prevDeltaX	* 0.9f;
			if (deltaX > 0 && itemsController.selectedIndex == 0 
				|| deltaX < 0 && itemsController.selectedIndex == itemsController.ItemCount - 1)
			{
				inertia = false;
			}
			touchReleased	= Mathf.Abs(deltaX) < 0.1f || !inertia;
			if (touchReleased)
			{
				inertia		= false;
				deltaX		= 0;
			}
		}
		prevTouching		= touching;
		return deltaX;
	}

	private float moveScale = 2;

	void Update()
	{
		if (!InputEnable)
		{
			return;
		}
		// Return acts as a buy-button press while the button is unlocked.
		if (buyButton != null && !buyButton.IsLocked() && Input.GetKeyDown(KeyCode.Return))
		{
			HandleBuyButtonClick(buyButton);
		}
		bool touchReleased;
		float deltaX = UpdateMovingDirectionSwipeNEW(out touchReleased);

		if (touchReleased)
		{
			// Snap direction comes from the sign of the last frame's delta, and a zero delta gives
			// 0.
			int dir = 0;
			if (prevDeltaX < 0)
			{
				dir = -1;
			}
			if (prevDeltaX > 0)
			{
				dir = 1;
			}
			itemsController.SelectNearest(dir, true);
		}
		else if (Mathf.Abs(deltaX) > Mathf.Epsilon)
		{
			if (!inertia)
			{
				// Small drags use scale 2, while larger per-frame deltas interpolate toward 15. A
				// delta of 0.1 gives 3.3. During inertia the previous scale is kept.
				moveScale = 2;
				float mag = Mathf.Abs(deltaX);
				if (mag > 0.02f)
				{
					moveScale = Mathf.Lerp(2, 15, mag);
				}
			}
			itemsController.Move(deltaX * moveScale);
		}
		// The stored delta feeds inertia and the snap direction on the next frame.
		prevDeltaX = deltaX;
	}

	void HandleBuyButtonClick (ButtonUI button)
	{
		if(onBuyItemEvent != null && items != null)
		{
			// Nothing is raised until Init has supplied the list.
			onBuyItemEvent(items[itemsController.selectedIndex]);
		}
	}

	private void OnDisableInput()
	{
		// The current pointer is stored as the previous position, and touching is cleared, so the
		// next drag starts fresh.
		prevMousePosition	= Camera.main.ScreenToViewportPoint(Input.mousePosition);
		prevTouching		= false;
		prevDeltaX			= 0;
		inertia				= false;
	}

	public void SelectItemByID(string id, bool animate)
	{
		float time;
		SelectItemByID(id, animate, out time);
	}
	
	public void SelectItemByID(string id, bool animate, out float animationTime)
	{
		int i = itemsController.GetIndexByID(id);
		itemsController.SelectItem(i, out animationTime, animate, true);
	}

	public void SelectItem(int i)
	{
		itemsController.SelectItem(i, false, true);
	}
	
	public IItemToBuy GetSelectedItem()
	{
		// Requires Init to have been called first.
		return items[itemsController.selectedIndex];
	}

	public void PlayGetAnimation()
	{
		itemsController.PlayGetAnimation();
	}
	
	public void PlayUnlockRandom()
	{
		itemsController.PlayUnlockRandom();
	}
}
