// Stand-in for the core of the Unity engine (UnityEngine), not the real one: objects, game objects, components and
// their messages, transforms, coroutine yields, time, input, prefs, resources, JSON, camera, 2D physics components
// and the animator. Headless; the frame loop that drives them is Engine (UnityEngine.Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string _name = "";
		[NonSerialized] internal bool _destroyed;

		public string name
		{
			get => this is Component c ? c._go._name : _name;
			set { if (this is Component c) c._go._name = value; else _name = value; }
		}

		public static bool operator ==(Object a, Object b) => (object)a == null ? (object)b == null || b._destroyed : (object)b == null ? a._destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && !o._destroyed;
		public override bool Equals(object o) => o is Object x ? this == x : o == null && _destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		// Keeps the object's whole tree alive across scene loads.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?._go;
			if (g != null)
				g.transform.root._go.scene = SceneManager.ddol;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, true, null, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Clone(original, parent, worldPositionStays, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);

		public static Object FindObjectOfType(Type type) => Engine.comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c._destroyed && c._go.activeInHierarchy);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool self = true;
		[NonSerialized] internal SceneData scene = SceneManager.loading ?? SceneManager.active;
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.objects.Add(this);
			Engine.Attach(this, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			foreach (Type t in components)
				AddComponent(t);
		}
		internal GameObject(GameObject source)
		{
			name = source.name;
			tag = source.tag;
			layer = source.layer;
			self = source.self;
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !_destroyed && (transform.parent == null || transform.parent._go.activeInHierarchy);
		// Component lookups see a prefab as a root of its own: its inactive holder (Engine.HoldAssets) keeps it asleep only.
		internal bool _assets;
		bool activeAsAsset => self && !_destroyed && (transform.parent == null || transform.parent._go._assets || transform.parent._go.activeAsAsset);

		public void SetActive(bool value)
		{
			if (self == value || _destroyed)
				return;
			bool was = activeInHierarchy;
			self = value;
			Engine.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Engine.Attach(this, c);
			// A particle system comes with its renderer, as Unity's does.
			if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null)
				Engine.Attach(this, new ParticleSystemRenderer());
			Engine.Activate(this);
			return c;
		}

		public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
		public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); Collect(results, false); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t._go.activeAsAsset)
					l.AddRange(t._go.components.OfType<T>());
			return l.ToArray();
		}

		void Collect<T>(List<T> l, bool inactive)
		{
			if (!inactive && !activeAsAsset)
				return;
			l.AddRange(components.OfType<T>());
			foreach (Transform t in transform.children)
				t._go.Collect(l, inactive);
		}

		// SendMessage without a required receiver: calls the method on every script of the object, disabled ones too, as Unity does.
		internal void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed)
					Engine.Call(mb, methodName, value);
		}

		/// <summary>
		/// A tag that no object carries, or one that is not defined at all, gives null here; Unity
		/// throws for a tag that is not defined in the project.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;

		public GameObject gameObject => _go;
		public Transform transform => _go.transform;

		public T GetComponent<T>() => _go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _go.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => _go.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool on = true;

		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (this is MonoBehaviour mb)
					Engine.EnabledChanged(mb);
				else if (!value && this is Animator a)
					a.Rebind();
			}
		}
		public bool isActiveAndEnabled => on && _go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool _awoken, _started, _onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.t + time, Time.frameCount));
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform up;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => up; set => SetParent(value); }
		internal Transform root => up == null ? this : up.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

		public Vector3 position
		{
			get => up == null ? localPosition : up.TransformPoint(localPosition);
			set => localPosition = up == null ? value : up.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}
		public Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
			return up == null ? l : up.TransformPoint(l);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(localRotation) * ((up == null ? p : up.InverseTransformPoint(p)) - localPosition);
			Vector3 s = localScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if ((object)p == up)
				return;
			for (Transform t = p; t != null; t = t.up)
				if (t == this)
					return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = _go.activeInHierarchy;
			if (p == null)
				_go.scene = root._go.scene;
			up?.children.Remove(this);
			up = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.ActiveChanged(_go, was);
		}

		public void SetSiblingIndex(int index)
		{
			// A root transform keeps its place here; in Unity, SetSiblingIndex on a root object
			// reorders it among the scene's root objects.
			if (up == null)
				return;
			up.children.Remove(this);
			up.children.Insert(Math.Clamp(index, 0, up.children.Count), this);
		}

		internal void Link(Transform p)
		{
			up = p;
			p?.children.Add(this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		// Anchors and pivot in the middle: the anchored position is the local position.
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		/// <summary>
		/// The rect starts at 0,0 here. Unity's rect is measured from the pivot, so with the pivot
		/// in the middle it starts at minus half the size.
		/// </summary>
		public Rect rect => new Rect(0f, 0f, sizeDelta.x, sizeDelta.y);
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// Only the constructor runs here; Unity's CreateInstance also calls the new object's Awake
		/// and OnEnable.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal Engine.Wait wait;
		internal AsyncOperation op;
		internal double until;
		internal int frame;
		internal bool done;
		internal Coroutine waiter;
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
		// While false, a scene load waits (and the ones queued after it).
		public bool allowSceneActivation { get; set; } = true;
	}

	// Unity runs these as nested coroutines: a frame is waited while keepWaiting holds.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting => !predicate();
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly double until;
		public WaitForSecondsRealtime(float time) { until = Time.ut + time; }
		public override bool keepWaiting => Time.ut + 1e-6 < until;
	}

	// A download: there is no network, so it is done at once with a blank texture.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public readonly Texture2D texture;
		public string error { get; }
		public WWW(string url) { texture = new Texture2D { name = url, width = 1, height = 1 }; }
		public override bool keepWaiting => false;
		public void Dispose() { }
	}

	public static class Time
	{
		internal static double t, ut, ft;
		internal static float dt, udt;
		internal static bool inFixed;
		internal static int frameCount;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float time => (float)(inFixed ? ft : t);
		public static float deltaTime => inFixed ? fixedDeltaTime : dt;
		public static float unscaledDeltaTime => udt;
		public static float realtimeSinceStartup => (float)ut;
	}

	// Set by the host for one frame (Engine.MouseDown / MouseHold / KeyDown).
	public static class Input
	{
		internal static readonly HashSet<int> down = new HashSet<int>(), held = new HashSet<int>();
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown(int button) => down.Contains(button);
		public static bool GetMouseButton(int button) => held.Contains(button);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		/// <summary>
		/// This reads the same set as GetKeyDown, so a key counts only in the frame the host sets
		/// it. Unity's GetKey stays true for every frame the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) => keys.Contains(key);

		internal static void EndFrame()
		{
			held.Clear();
			down.Clear();
			keys.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public enum SystemLanguage { Chinese, English, French, German, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional }
	public enum RuntimePlatform { IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static int targetFrameRate = -1;
		/// <summary>
		/// These are fixed values here; Unity reports the device's language and the platform the
		/// player runs on.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		// The last address OpenURL was given (nothing is opened here).
		public static string LastOpenedURL { get; internal set; }

		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("OpenURL " + url);
		}
	}

	public static class AndroidJNIHelper
	{
		public static bool debug;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 portrait screen is reported here; Unity reports the size of the
		/// actual screen or window.
		/// </summary>
		public static int width => 720;
		public static int height => 1280;
	}

	public struct LayerMask
	{
		static readonly string[] layers = { "Default", "Ground", "Player", "Obstacles" };
		/// <summary>
		/// This gives the index in the fixed list, so "Ground" gives 1 and an unknown name gives
		/// -1. Unity reads the project's layer table, in which layers 1, 2, 4 and 5 are built in.
		/// </summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
	}

	// Kept as JSON in the file named by GAME_PREFS (default prefs.json in the working directory), written on Save.
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store store;
		static string FilePath => Environment.GetEnvironmentVariable("GAME_PREFS") is string p && p != "" ? p : "prefs.json";
		static Store S => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), JsonUtility.options) : new Store();

		internal static void Reload() => store = null;

		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { S.strings.Remove(key); S.ints[key] = value; }
		public static void SetString(string key, string value) { S.ints.Remove(key); S.strings[key] = value; }
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(S, JsonUtility.options));
	}

	// Registered assets first, then JSON files under the output's Resources/ folder, then blank sprites.
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(), loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (registered.TryGetValue(path, out Object a))
				return a is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : type.IsInstanceOfType(a) ? a : null;
			string key = path + "|" + type.FullName;
			if (!loaded.TryGetValue(key, out a))
				loaded[key] = a = FromFile(path, type);
			return a;
		}

		static Object FromFile(string path, Type type)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			Object a = type == typeof(Sprite) ? new Sprite()
				: !File.Exists(file) ? null
				: type == typeof(TextAsset) ? new TextAsset(File.ReadAllText(file))
				: typeof(ScriptableObject).IsAssignableFrom(type) ? (Object)JsonSerializer.Deserialize(File.ReadAllText(file), type, JsonUtility.options) : null;
			if (a != null)
				a.name = Path.GetFileName(path);
			return a;
		}

		/// <summary>
		/// The operation is finished at once and frees nothing here; Unity's runs in the background
		/// and unloads unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	// Public fields only, as Unity serializes them: no properties, no [NonSerialized] fields, no engine object references.
	public static class JsonUtility
	{
		internal static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
		};

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			for (int i = info.Properties.Count - 1; i >= 0; i--)
				if (!(info.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Object).IsAssignableFrom(f.FieldType))
					info.Properties.RemoveAt(i);
		}

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
	}

	// Orthographic, looking down +z, filling the screen.
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

		float Height => 2f * orthographicSize;
		float Width => Height * Screen.width / Screen.height;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			// Only the camera's position is read here; Unity also applies the camera's rotation.
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / Width + 0.5f, (p.y - c.y) / Height + 0.5f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * Width, c.y + (v.y - 0.5f) * Height, c.z + v.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
	}

	// Moved by the physics step: dynamic (not kinematic) bodies fall with gravity and take forces.
	public class Rigidbody2D : Component
	{
		[NonSerialized] internal Vector2 force;
		internal Vector2 velocity;
		public bool isKinematic;

		public void AddForce(Vector2 force) => this.force += force;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody2D>() is Rigidbody2D r)
						return r;
				return null;
			}
		}
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		// The box's corners through the transform (offset, rotation, scale), boxed again on the axes.
		public override Bounds bounds
		{
			get
			{
				float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
				for (int i = 0; i < 4; i++)
				{
					Vector3 p = transform.TransformPoint(new Vector3(offset.x + size.x * ((i & 1) - 0.5f), offset.y + size.y * ((i >> 1) - 0.5f), 0f));
					x0 = Math.Min(x0, p.x); x1 = Math.Max(x1, p.x); y0 = Math.Min(y0, p.y); y1 = Math.Max(y1, p.y);
				}
				return new Bounds(new Vector3((x0 + x1) / 2f, (y0 + y1) / 2f, transform.position.z), new Vector3(x1 - x0, y1 - y0, 0f));
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float d = 2f * radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
				return new Bounds(transform.TransformPoint(offset), new Vector3(d, d, 0f));
			}
		}
	}

	public class Collision2D
	{
		internal Collider2D collider;
		public GameObject gameObject => collider.gameObject;
	}

	public class AnimationEvent
	{
		public string functionName, stringParameter;
		public float time, floatParameter;
	}

	// States are clips that the host registers with AddClip; a played clip runs once and sends its events when
	// its time passes theirs.
	public class Animator : Behaviour
	{
		internal class Clip
		{
			public string state;
			public float length;
			public int layer;
			public AnimationEvent[] events;
		}

		// What one layer plays: its state, clip, time and the time up to which events were sent.
		class Playing
		{
			public string state;
			public Clip clip;
			public float time, fired;
		}

		readonly List<Clip> clips = new List<Clip>();
		[NonSerialized] Dictionary<int, Playing> layers;
		public float speed = 1f;

		// A clip on another layer plays beside the other layers' clips, as a layered state machine does.
		public void AddClip(int layer, string state, float length, params AnimationEvent[] events) =>
			clips.Add(new Clip { state = state, length = length, layer = layer, events = events });

		Dictionary<int, Playing> Layers => layers ??= new Dictionary<int, Playing>();

		public void Play(string stateName)
		{
			Clip c = clips.FirstOrDefault(x => x.state == stateName);
			if (!Layers.TryGetValue(c?.layer ?? 0, out Playing p) || p.state != stateName)
				Play(stateName, -1, 0f);
		}
		public void Play(string stateName, int layer, float normalizedTime)
		{
			Clip c = clips.FirstOrDefault(x => x.state == stateName);
			float t = c == null ? 0f : Math.Clamp(normalizedTime, 0f, 1f) * c.length;
			Layers[layer >= 0 ? layer : c?.layer ?? 0] = new Playing { state = stateName, clip = c, time = t, fired = t - 1e-6f };
		}

		// Disabled, or its object deactivated: the animator forgets its state, as Unity's does by default.
		internal void Rebind() => layers = null;

		public void Update(float deltaTime)
		{
			foreach (KeyValuePair<int, Playing> l in Layers.ToArray())
			{
				Playing p = l.Value;
				if (p.clip == null)
					continue;
				p.time = Math.Min(p.time + deltaTime * speed, p.clip.length);
				foreach (AnimationEvent e in p.clip.events.OrderBy(e => e.time).ToArray())
					if (e.time > p.fired && e.time <= p.time && layers != null && layers.GetValueOrDefault(l.Key) == p && !_destroyed)
						Engine.SendEvent(_go, e);
				p.fired = p.time;
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	// Legacy animation: plays its clip (nothing is drawn).
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		public bool Play() => clip != null;
	}
}
