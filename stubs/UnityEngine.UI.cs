// Stand-in for part of the Unity engine, not the real one: its UI (UnityEngine.UI, the canvas
// components, UnityEngine.Events and the pointer handlers of UnityEngine.EventSystems). Headless:
// nothing is drawn; the components keep their values and raise their events as Unity does.
using System.Collections.Generic;
using System.Linq;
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
	public class PointerEventData { }

	// Nothing sends pointer events here: the host taps and clicks through Input and Button.onClick.
	public interface IPointerEnterHandler { }
	public interface IPointerExitHandler { }
	public interface IPointerDownHandler { }
	public interface IPointerUpHandler { }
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
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		float fill = 1f;

		public Sprite sprite;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }

		// The sprite's pixel size at the canvas' 100 reference pixels a unit.
		public void SetNativeSize()
		{
			if (sprite != null)
				((RectTransform)transform).sizeDelta = sprite.rect.size * (100f / sprite.pixelsPerUnit);
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite, pressedSprite, disabledSprite;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public SpriteState spriteState;
		public Graphic targetGraphic;

		// Off when this or an enclosing enabled canvas group is not interactable.
		public bool IsInteractable() => interactable && !GetComponentsInParent<CanvasGroup>().Any(g => g.enabled && !g.interactable);
	}

	public class Button : Selectable
	{
		public UnityEvent onClick { get; } = new UnityEvent();
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
		}

		int current;

		public Text captionText;
		public List<OptionData> options { get; } = new List<OptionData>();
		public UnityEvent<int> onValueChanged { get; } = new UnityEvent<int>();

		// As in Unity: ignored without options or when unchanged, else clamped, shown and reported.
		public int value
		{
			get => current;
			set
			{
				if (options.Count == 0 || value == current)
					return;
				current = Mathf.Clamp(value, 0, options.Count - 1);
				if (captionText != null)
					captionText.text = options[current].text;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class GraphicRaycaster : MonoBehaviour { }

	public class Mask : MonoBehaviour { }

	public class Shadow : MonoBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
