// Stand-in for part of the Unity engine, not the real one: its UI (UnityEngine.UI, the canvas
// components, UnityEngine.Events and the pointer handlers of UnityEngine.EventSystems). Headless:
// nothing is drawn; the components keep their values and raise their events as Unity does.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) => calls.Add(call);

		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
				call();
		}
	}

	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) => calls.Add(call);

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}

	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public bool overrideSorting;
		public int sortingLayerID;
		public int sortingOrder;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;

		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : MaskableGraphic
	{
		float fill = 1f;

		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

		// The sprite's pixel size at the canvas' 100 reference pixels a unit.
		public void SetNativeSize()
		{
			if (sprite != null)
				rectTransform.sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public Graphic targetGraphic;

		// Off when this or an enclosing canvas group (up to one that ignores its parents) is not interactable.
		public virtual bool IsInteractable()
		{
			if (!interactable)
				return false;
			foreach (CanvasGroup group in GetComponentsInParent<CanvasGroup>())
			{
				if (!group.enabled)
					continue;
				if (!group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// A tap on the button: onClick runs when the button is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
				onClick.Invoke();
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
		}

		public class DropdownEvent : UnityEvent<int> { }

		int current;

		public Text captionText;
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		// As in Unity: ignored without options or when unchanged, else clamped, shown and reported.
		public int value
		{
			get => current;
			set
			{
				if (options.Count == 0 || value == current)
					return;
				current = Mathf.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				onValueChanged.Invoke(current);
			}
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = current < options.Count ? options[current].text : "";
		}
	}

	public class GraphicRaycaster : UIBehaviour { }

	public class Mask : UIBehaviour { }

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
