using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers that build scene objects in code the way the scene files hold them: objects and
/// components, the inspector's defaults, buttons, labels and animation clips.
/// </summary>
static class Build
{
	static readonly List<GameObject> roots = new List<GameObject>();
	static GameObject prefabs;

	/// <summary>
	/// A root object of the scene being built (the engine wakes a scene's objects once it is built).
	/// </summary>
	public static GameObject Root(string name, string tag = null)
	{
		GameObject go = Go(name, null, tag);
		roots.Add(go);
		return go;
	}

	/// <summary>
	/// Ends a scene's build: every script made since the last call gets the inspector's defaults.
	/// </summary>
	public static void Finish()
	{
		if (prefabs != null)
			roots.Add(prefabs);
		foreach (GameObject go in roots)
			foreach (MonoBehaviour script in go.GetComponentsInChildren<MonoBehaviour>(true))
				Fill(script);
		roots.Clear();
		prefabs = null;
	}

	/// <summary>
	/// An object that plays a prefab's part: it lies under an inactive holder, so it never wakes;
	/// Instantiate copies it as an active root.
	/// </summary>
	public static GameObject Prefab(string name)
	{
		if (prefabs == null)
		{
			prefabs = Go("Prefabs");
			prefabs.SetActive(false);
			Engine.HoldAssets(prefabs);
		}
		return Go(name, prefabs);
	}

	public static GameObject Go(string name, GameObject parent = null, string tag = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	public static T Add<T>(GameObject parent, string name, string tag = null) where T : Component
	{
		return Go(name, parent, tag).AddComponent<T>();
	}

	public static Text Label(GameObject parent, string name, string text)
	{
		Text t = Add<Text>(parent, name);
		t.text = text;
		return t;
	}

	public static Button Button(GameObject parent, string name, UnityAction onClick)
	{
		Button b = Add<Button>(parent, name);
		b.onClick.AddListener(onClick);
		return b;
	}

	/// <summary>
	/// Registers a clip on the animator; each event is (function, time, argument), the argument a
	/// string or a float parameter.
	/// </summary>
	public static Animator Clip(this Animator animator, string state, float length, params (string function, float time, object arg)[] events)
	{
		return animator.Clip(0, state, length, events);
	}

	public static Animator Clip(this Animator animator, int layer, string state, float length, params (string function, float time, object arg)[] events)
	{
		animator.AddClip(layer, state, length, Array.ConvertAll(events, e => new AnimationEvent
		{
			functionName = e.function, time = e.time, stringParameter = e.arg as string, floatParameter = e.arg is float f ? f : 0f
		}));
		return animator;
	}

	/// <summary>
	/// What the scene file gives a script's serialized fields that the code left unset: empty
	/// strings, arrays and lists, new serializable objects, and for each reference to a UI or
	/// engine component or object a child named after the field. References to game scripts,
	/// assets and prefabs are set by the scene code itself.
	/// </summary>
	static void Fill(MonoBehaviour component)
	{
		for (Type type = component.GetType(); type != null && type.Assembly != typeof(Component).Assembly; type = type.BaseType)
		{
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)))
					continue;
				object value = f.GetValue(component);
				if (value is UnityEngine.Object o ? o != null : value != null)
					continue;
				object made = Default(f.FieldType, f.Name, component.gameObject);
				if (made != null)
					f.SetValue(component, made);
			}
		}
	}

	static object Default(Type t, string name, GameObject owner)
	{
		if (t == typeof(string))
			return "";
		if (t.IsArray)
			return Array.CreateInstance(t.GetElementType(), 0);
		if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			return Activator.CreateInstance(t);
		if (name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0)
			return null;
		if (t == typeof(Material))
			return new Material() { name = name };
		if (t == typeof(GameObject))
			return Go(name, owner);
		if (t == typeof(Transform) || t == typeof(RectTransform))
			return Go(name, owner).transform;
		if (t == typeof(Mask))
			return Add<Image>(owner, name).gameObject.AddComponent<Mask>();
		if (typeof(Component).IsAssignableFrom(t))
			return t.Assembly == typeof(Component).Assembly && !t.IsAbstract && t != typeof(Camera) && t != typeof(Animation) ? Go(name, owner).AddComponent(t) : null;
		if (t.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
			return Activator.CreateInstance(t);
		return null;
	}
}
