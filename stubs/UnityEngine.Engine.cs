// Stand-in for the Unity engine's player loop, not the real engine: Engine is the driver that the host and the tests
// call (one frame a Step), with the script lifecycle, messages by name, coroutines, Instantiate's deep copy,
// destruction and the 2D physics step. Deterministic: objects are processed in creation order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		internal enum Wait { Frame, Seconds, Async, Child }

		/// <summary>
		/// Every frame advances the clock by exactly this, 1/60 s before Time.timeScale, whatever
		/// real time passes; Unity measures the real frame time instead.
		/// </summary>
		const float FrameTime = 1f / 60f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> comps = new List<Component>();
		internal static readonly List<(MonoBehaviour mb, string name, double at, int frame)> invokes = new List<(MonoBehaviour, string, double, int)>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<(Object obj, double at)> timed = new List<(Object, double)>();
		static readonly List<Object> doomed = new List<Object>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
		static readonly Dictionary<(Type, string), (MethodInfo m, int n)> methods = new Dictionary<(Type, string), (MethodInfo, int)>();
		/// <summary>
		/// Fixed and added in full to every non-kinematic body, unlike Unity, where scripts can
		/// change Physics2D.gravity and each Rigidbody2D.gravityScale scales it.
		/// </summary>
		static readonly Vector2 gravity = new Vector2(0f, -9.81f);

		public static IEnumerable<GameObject> AllObjects => objects.Where(g => !g._destroyed).ToArray();
		public static IEnumerable<string> LoadedScenes => SceneManager.loaded.Select(s => s.name).ToArray();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		public static void RegisterResource(string path, Object asset) => Resources.registered[path] = asset;

		public static void MouseDown(int button, Vector3 screenPos)
		{
			Input.down.Add(button);
			Input.held.Add(button);
			Input.mousePosition = screenPos;
		}

		// A touch held from the frame before, now at this position.
		public static void MouseHold(int button, Vector3 screenPos)
		{
			Input.held.Add(button);
			Input.mousePosition = screenPos;
		}

		public static void KeyDown(KeyCode key) => Input.keys.Add(key);
		// An inactive holder of prefabs: they stay asleep, and their own lookups treat each as a root.
		public static void HoldAssets(GameObject holder) => holder._assets = true;

		public static void Reset()
		{
			foreach (GameObject g in objects.ToArray())
				if (g.transform.parent == null)
					DestroyNow(g);
			foreach (GameObject g in objects)
				g._destroyed = true;
			foreach (Component c in comps)
				c._destroyed = true;
			objects.Clear();
			comps.Clear();
			routines.Clear();
			invokes.Clear();
			timed.Clear();
			doomed.Clear();
			contacts.Clear();
			scenes.Clear();
			SceneManager.Clear();
			Resources.registered.Clear();
			Resources.loaded.Clear();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			Time.t = Time.ut = Time.ft = 0;
			Time.dt = Time.udt = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Application.LastOpenedURL = null;
			Random.InitState(0);
			PlayerPrefs.Reload();
			Facebook.Unity.FB.Reset();
			PlayFab.PlayFabClientAPI.Reset();
			Social.Reset();
			DarkTonic.MasterAudio.MasterAudio.Reset();
		}

		public static void Run(float seconds)
		{
			while (seconds > 1e-5f)
			{
				Step();
				seconds -= Time.dt > 0f ? Time.dt : FrameTime;
			}
		}

		public static void Step()
		{
			SceneManager.Process();
			Time.frameCount++;
			Time.udt = FrameTime;
			Time.dt = FrameTime * Time.timeScale;
			Time.ut += Time.udt;
			Time.t += Time.dt;
			Starts();
			while (Time.ft + Time.fixedDeltaTime <= Time.t + 1e-9)
			{
				Time.ft += Time.fixedDeltaTime;
				Time.inFixed = true;
				Message("FixedUpdate");
				Physics(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			Starts();
			Message("Update");
			Resume();
			for (int i = 0; i < invokes.Count; i++)
			{
				var v = invokes[i];
				if (v.mb._destroyed)
					invokes.RemoveAt(i--);
				else if (v.frame < Time.frameCount && Time.t + 1e-6 >= v.at)
				{
					invokes.RemoveAt(i--);
					if (!Call(v.mb, v.name))
						Debug.LogError("Trying to Invoke method: " + v.mb.GetType().Name + "." + v.name + " couldn't be called.");
				}
			}
			Message("LateUpdate");
			// Animators step after LateUpdate here; Unity updates them between Update and
			// LateUpdate, so a LateUpdate there already sees this frame's animation.
			foreach (Component c in comps.ToArray())
				if (c is Animator a && !a._destroyed && a.isActiveAndEnabled)
					a.Update(Time.dt);
			for (int i = 0; i < timed.Count; i++)
				if (Time.t + 1e-6 >= timed[i].at)
				{
					Destroy(timed[i].obj, 0f);
					timed.RemoveAt(i--);
				}
			for (int i = 0; i < doomed.Count; i++)
				DestroyNow(doomed[i]);
			doomed.Clear();
			Input.EndFrame();
			objects.RemoveAll(g => g._destroyed);
			comps.RemoveAll(c => c._destroyed);
			routines.RemoveAll(r => r.done);
		}

		// Messages: found by name on the script's type and its bases, private ones too; an IEnumerator result runs
		// as a coroutine; an exception is logged and the frame goes on, as in Unity.
		static (MethodInfo m, int n) Method(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found))
				return found;
			MethodInfo m = null;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = (m, m?.GetParameters().Length ?? 0);
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			var (m, n) = Method(mb.GetType(), name);
			if (m == null)
				return false;
			Invoke(mb, m, n == 0 ? null : new[] { arg });
			return true;
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e)
					StartCoroutine(mb, e);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
		}

		// An animation event: the argument is chosen by the receiver's parameter type.
		internal static void SendEvent(GameObject go, AnimationEvent e)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed && Method(mb.GetType(), e.functionName) is var (m, n) && m != null)
				{
					Type p = n == 0 ? null : m.GetParameters()[0].ParameterType;
					// Only string and float parameters get the event's values; any other parameter
					// gets null, unlike Unity, which also passes the event's int, its object
					// reference or the AnimationEvent itself.
					object arg = p == typeof(string) ? e.stringParameter : p == typeof(float) ? e.floatParameter : null;
					Invoke(mb, m, n == 0 ? null : new[] { arg });
				}
		}

		static void Message(string name)
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && mb._started && mb.enabled && !mb._destroyed && Method(mb.GetType(), name).m != null && mb._go.activeInHierarchy)
					Call(mb, name);
		}

		static void Starts()
		{
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour mb && mb._awoken && !mb._started && mb.enabled && !mb._destroyed && mb._go.activeInHierarchy)
				{
					mb._started = true;
					Call(mb, "Start");
				}
		}

		internal static void Attach(GameObject go, Component c)
		{
			c._go = go;
			go.components.Add(c);
			comps.Add(c);
		}

		// Awake (once) and OnEnable for the scripts of an object and its children that are now active. While a scene
		// is being built this waits until the build is done, as a loaded scene wakes up as a whole.
		internal static void Activate(GameObject go)
		{
			if (SceneManager.loading != null || !go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed && go.activeInHierarchy)
				{
					if (!mb._awoken)
					{
						mb._awoken = true;
						Call(mb, "Awake");
					}
					if (mb.enabled && !mb._onEnabled && !mb._destroyed && go.activeInHierarchy)
					{
						mb._onEnabled = true;
						Call(mb, "OnEnable");
					}
				}
			foreach (Transform t in go.transform.children.ToArray())
				Activate(t._go);
		}

		// OnDisable for the scripts of an object and its children that are now inactive; their coroutines stop.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					if (mb._onEnabled)
					{
						mb._onEnabled = false;
						Call(mb, "OnDisable");
					}
				}
				else if (c is Animator a)
					a.Rebind();
			foreach (Transform t in go.transform.children.ToArray())
				Deactivate(t._go);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now && !was)
				Activate(go);
			else if (was && !now)
				Deactivate(go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb._awoken || mb._destroyed || !mb._go.activeInHierarchy)
				return;
			if (mb.enabled && !mb._onEnabled)
			{
				mb._onEnabled = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb._onEnabled)
			{
				mb._onEnabled = false;
				Call(mb, "OnDisable");
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine r in routines)
				if (r.owner == (object)mb)
					r.done = true;
		}

		internal static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj._destroyed)
				return;
			if (t > 0f)
				timed.Add((obj, Time.t + t));
			else if (!doomed.Contains(obj))
				doomed.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj._destroyed)
				return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy)
					Deactivate(g);
				Kill(g);
				g.transform.parent?.children.Remove(g.transform);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of " + obj.name);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					StopCoroutines(mb);
					if (mb._onEnabled)
					{
						mb._onEnabled = false;
						Call(mb, "OnDisable");
					}
					if (mb._awoken)
						Call(mb, "OnDestroy");
				}
				c._destroyed = true;
				c._go.components.Remove(c);
			}
			else
				obj._destroyed = true;
		}

		static void Kill(GameObject g)
		{
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed)
				{
					StopCoroutines(mb);
					Call(mb, "OnDestroy");
				}
			foreach (Transform t in g.transform.children.ToArray())
				Kill(t._go);
			g._destroyed = true;
			foreach (Component c in g.components)
				c._destroyed = true;
		}

		// Coroutines: each is a stack of enumerators; nested IEnumerators (and CustomYieldInstructions) run in place.
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (!mb._go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = mb };
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					co.done = true;
					if (co.waiter != null && !co.waiter.done)
						Advance(co.waiter);
					return;
				}
				IEnumerator top = co.stack.Peek();
				try
				{
					if (!top.MoveNext())
					{
						co.stack.Pop();
						continue;
					}
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				co.frame = Time.frameCount;
				switch (top.Current)
				{
					case IEnumerator e:
						co.stack.Push(e);
						continue;
					case Coroutine c:
						if (c.done)
							continue;
						c.waiter = co;
						co.wait = Wait.Child;
						return;
					case AsyncOperation op:
						co.op = op;
						co.wait = Wait.Async;
						return;
					case WaitForSeconds w:
						co.until = Time.t + w.seconds;
						co.wait = Wait.Seconds;
						return;
					// Any other yielded value resumes after the next frame's Update; in Unity a
					// WaitForEndOfFrame resumes at the end of the same frame and a
					// WaitForFixedUpdate after the next fixed step.
					default:
						co.wait = Wait.Frame;
						return;
				}
			}
		}

		static void Resume()
		{
			foreach (Coroutine co in routines.ToArray())
			{
				bool later = co.frame < Time.frameCount;
				if (!co.done && !co.owner._destroyed && (co.wait == Wait.Frame && later || co.wait == Wait.Seconds && later && Time.t + 1e-6 >= co.until || co.wait == Wait.Async && co.op.isDone))
					Advance(co);
			}
		}

		// Instantiate: a copy of the object's whole tree. Engine components keep all their state; scripts keep what
		// Unity serializes (public fields of serializable types), and the rest starts as a new script's. References
		// into the copied tree (also inside lists, arrays, serializable objects and UnityEvent listeners) point at
		// the copies. The copy wakes up (Awake, OnEnable) before it is returned when it is active.
		internal static Object Clone(Object original, Transform parent, bool world, Vector3? pos, Quaternion? rot)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (!(original is GameObject) && !(original is Component))
			{
				object o = New(original.GetType());
				map[original] = o;
				CopyFields(original, o, map);
				((Object)o).name = original.name + "(Clone)";
				return (Object)o;
			}
			GameObject src = original as GameObject ?? ((Component)original)._go;
			var pairs = new List<(Component, Component)>();
			GameObject copy = Shell(src, null, map, pairs);
			foreach (var (s, c) in pairs)
				CopyFields(s, c, map);
			Transform t = copy.transform, st = src.transform;
			t.Link(parent);
			copy.name = src.name + "(Clone)";
			copy.scene = parent != null ? parent.root._go.scene : SceneManager.loading ?? SceneManager.active;
			if (pos != null)
			{
				t.position = pos.Value;
				t.rotation = rot.Value;
			}
			else if (world)
			{
				t.position = st.position;
				t.rotation = st.rotation;
			}
			Activate(copy);
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(src);
			map[src] = g;
			foreach (Component s in src.components)
			{
				var c = (Component)New(s.GetType());
				map[s] = c;
				Attach(g, c);
				pairs.Add((s, c));
			}
			g.transform.Link(parent);
			foreach (Transform t in src.transform.children)
				Shell(t._go, g.transform, map, pairs);
			return g;
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		static bool Ours(Type t) => t.Assembly == typeof(Object).Assembly;

		static bool Serializable(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
			|| (t.IsArray ? Serializable(t.GetElementType()) : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? Serializable(t.GetGenericArguments()[0])
			: t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && (Ours(t) || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true));

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && (Ours(t) || f.IsPublic && Serializable(f.FieldType)))
						f.SetValue(dst, Copy(f.GetValue(src), map));
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			// A null stays null, where Unity gives a field of a plain serializable class a new
			// instance; an object reached twice is copied once and stays shared, where Unity
			// copies it per field.
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (map.TryGetValue(v, out object c))
				return c;
			Type t = v.GetType();
			switch (v)
			{
				case Object _:
					return v;
				case Delegate d:
					Delegate r = null;
					foreach (Delegate x in d.GetInvocationList())
						r = Delegate.Combine(r, x.Target != null && map.TryGetValue(x.Target, out object to) ? Delegate.CreateDelegate(x.GetType(), to, x.Method) : x);
					return r;
				case Array a:
					var n = (Array)a.Clone();
					map[v] = n;
					for (int i = 0; i < n.Length; i++)
						n.SetValue(Copy(a.GetValue(i), map), i);
					return n;
				case IList l when t.IsGenericType:
					var nl = (IList)New(t);
					map[v] = nl;
					foreach (object e in l)
						nl.Add(Copy(e, map));
					return nl;
				case IDictionary dict when t.IsGenericType:
					var nd = (IDictionary)New(t);
					map[v] = nd;
					foreach (DictionaryEntry e in dict)
						nd[Copy(e.Key, map)] = Copy(e.Value, map);
					return nd;
			}
			if (!Serializable(t))
				return v;
			object o = New(t);
			map[v] = o;
			CopyFields(v, o, map);
			return o;
		}

		// The 2D physics step: bodies move, then overlapping collider pairs (one of them with a rigidbody, as in
		// Unity) raise trigger messages, or collision messages where a dynamic body is pushed out of a solid collider.
		static void Physics(float dt)
		{
			foreach (Component c in comps.ToArray())
				if (c is Rigidbody2D b && !b._destroyed && b._go.activeInHierarchy)
				{
					if (!b.isKinematic)
						b.velocity += (gravity + b.force) * dt;
					b.force = Vector2.zero;
					if (b.velocity != Vector2.zero)
						b.transform.position += (Vector3)(b.velocity * dt);
				}
			Collider2D[] cs = comps.OfType<Collider2D>().Where(c => !c._destroyed && c.isActiveAndEnabled).ToArray();
			Rigidbody2D[] rs = cs.Select(c => c.attachedRigidbody).ToArray();
			Bounds[] bs = cs.Select(c => c.bounds).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					Collider2D a = cs[i], b = cs[j];
					Rigidbody2D ra = rs[i], rb = rs[j];
					if (ra == null && rb == null || ra == rb)
						continue;
					bool trigger = a.isTrigger || b.isTrigger, da = ra?.isKinematic == false, db = rb?.isKinematic == false;
					if (!trigger && !da && !db || !Overlap(a, bs[i], b, bs[j], trigger ? 1e-4f : 0.01f) || !a.isActiveAndEnabled || !b.isActiveAndEnabled)
						continue;
					// Only one body moves, with no bounce or friction: the first collider's body
					// when it is dynamic, else the second's; Unity's solver separates both dynamic
					// bodies.
					if (!trigger)
						PushOut(da ? a : b, da ? b : a, da ? ra : rb);
					now.Add((a, b));
					Contact(a, b, trigger, contacts.Contains((a, b)) ? "Stay2D" : "Enter2D");
				}
			foreach (var (a, b) in contacts)
				if (!now.Contains((a, b)))
					Contact(a, b, a.isTrigger || b.isTrigger, "Exit2D");
			contacts = now;
		}

		static void Contact(Collider2D a, Collider2D b, bool trigger, string phase)
		{
			Send(a, b, trigger ? (object)b : new Collision2D { collider = b }, (trigger ? "OnTrigger" : "OnCollision") + phase);
			Send(b, a, trigger ? (object)a : new Collision2D { collider = a }, (trigger ? "OnTrigger" : "OnCollision") + phase);
		}

		static void Send(Collider2D self, Collider2D other, object arg, string message)
		{
			if (self._go._destroyed)
				return;
			self._go.SendMessage(message, arg);
			GameObject body = self.attachedRigidbody?._go;
			if (body != null && body != self._go)
				body.SendMessage(message, arg);
		}

		// Boxes by their bounds, circles by centre and radius.
		static bool Overlap(Collider2D a, Bounds A, Collider2D b, Bounds B, float m)
		{
			// Rotation plays no part: boxes are tested by their axis-aligned bounds and circles
			// use extents.x as the radius, unlike Unity, which tests a rotated box by its true
			// shape.
			if (a is CircleCollider2D && b is CircleCollider2D)
				return ((Vector2)(A.center - B.center)).magnitude <= A.extents.x + B.extents.x + m;
			if (a is CircleCollider2D || b is CircleCollider2D)
			{
				Bounds c = a is CircleCollider2D ? A : B, box = a is CircleCollider2D ? B : A;
				Vector3 p = c.center;
				return new Vector2(p.x - Math.Clamp(p.x, box.min.x, box.max.x), p.y - Math.Clamp(p.y, box.min.y, box.max.y)).magnitude <= c.extents.x + m;
			}
			return A.min.x <= B.max.x + m && B.min.x <= A.max.x + m && A.min.y <= B.max.y + m && B.min.y <= A.max.y + m;
		}

		// Moves the dynamic body out of the other collider along the shorter way and stops it in that direction.
		static void PushOut(Collider2D mine, Collider2D other, Rigidbody2D body)
		{
			Bounds A = mine.bounds, B = other.bounds;
			float ox = Math.Min(A.max.x - B.min.x, B.max.x - A.min.x), oy = Math.Min(A.max.y - B.min.y, B.max.y - A.min.y);
			if (ox <= 0f || oy <= 0f)
				return;
			Vector2 v = body.velocity;
			if (ox < oy)
			{
				body.transform.position += new Vector3(A.center.x < B.center.x ? -ox : ox, 0f, 0f);
				v.x = 0f;
			}
			else
			{
				body.transform.position += new Vector3(0f, A.center.y < B.center.y ? -oy : oy, 0f);
				v.y = 0f;
			}
			body.velocity = v;
		}
	}
}
