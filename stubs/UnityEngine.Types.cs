// Stand-in for part of the Unity engine (UnityEngine), not the real one: the value types (vectors,
// quaternion, color, rect, bounds), Mathf, a seeded Random, KeyCode, and the assets and renderers
// that the game's scripts use (sprites, textures, materials, shaders, particle systems). Headless:
// nothing is drawn; renderers and assets keep only the values that the scripts read back.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 one => new Vector2(1f, 1f);

		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1E-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);

		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Mathf.Deg2Rad / 2.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
		}

		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white => new Color(1f, 1f, 1f);
		public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f);
	}

	public struct Rect
	{
		public float width, height;

		/// <summary>
		/// x and y are dropped and only the size is kept, unlike Unity's Rect, which keeps its
		/// position.
		/// </summary>
		public Rect(float x, float y, float width, float height) { this.width = width; this.height = height; }

		public Vector2 size => new Vector2(width, height);
	}

	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

		public Vector3 size => extents * 2f;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)Math.PI / 180f;
		public const float Epsilon = float.Epsilon;

		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float MoveTowards(float current, float target, float maxDelta) => Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
	}

	// Deterministic: one seeded generator, seed 0 until InitState.
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) => rng = new System.Random(seed);

		/// <summary>
		/// NextDouble is below 1, so value and the float Range never reach their upper end, unlike
		/// Unity, where both ends are included; the numbers also differ from Unity's for the same
		/// seed.
		/// </summary>
		public static float value => (float)rng.NextDouble();

		public static float Range(float min, float max) => min + (max - min) * value;

		public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;
	}

	public enum KeyCode
	{
		Return = 13, Alpha0 = 48, Alpha1, Alpha9 = 57, E = 101, Q = 113, W = 119, Z = 122, UpArrow = 273, RightArrow = 275, LeftArrow
	}

	public struct SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default" };

		public static int NameToID(string name)
		{
			if (!names.Contains(name))
				names.Add(name);
			return names.IndexOf(name);
		}
	}

	// Editor drawing: nothing is drawn here.
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture { }

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public float pixelsPerUnit = 100f;
		internal Vector2 pivotN = new Vector2(0.5f, 0.5f);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivotN = pivot, pixelsPerUnit = pixelsPerUnit };

		// Local bounds in world units around the pivot.
		public Bounds bounds { get { Vector3 s = (Vector3)rect.size / pixelsPerUnit; return new Bounds(Vector3.Scale(new Vector2(0.5f, 0.5f) - pivotN, s), s); } }
	}

	public class Shader : Object { }

	// Its shader properties are not kept: nothing reads them back.
	public class Material : Object
	{
		public Shader shader;

		public Material(Shader shader = null) { this.shader = shader; }

		public void SetFloat(string name, float value) { }
		public void SetColor(string name, Color value) { }
		public void SetTexture(string name, Texture value) { }
		public void SetTextureOffset(string name, Vector2 value) { }
		public void SetTextureScale(string name, Vector2 value) { }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!instanced && shared != null)
					shared = new Material(shared.shader) { name = shared.name + " (Instance)" };
				instanced = true;
				return shared;
			}
			set { shared = value; instanced = true; }
		}

		/// <summary>
		/// A renderer without its own override, MeshRenderer and ParticleSystemRenderer included,
		/// reports a zero-size box at its position; Unity gives the world bounds of what it draws.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystemRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		Vector2? drawSize;

		public Sprite sprite;
		public Color color = Color.white;

		// The sprite's size unless set (as for tiled sprites).
		public Vector2 size { get => drawSize ?? (sprite != null ? (Vector2)sprite.bounds.size : Vector2.zero); set => drawSize = value; }

		public override Bounds bounds
		{
			get
			{
				// Rotation is ignored: the box is the scaled size around the pivot-shifted
				// position, unlike Unity, whose bounds enclose the rotated sprite.
				Vector3 scale = transform.lossyScale;
				Vector2 pivot = sprite != null ? sprite.pivotN : new Vector2(0.5f, 0.5f);
				Vector3 local = Vector3.Scale(new Vector2(0.5f, 0.5f) - pivot, size);
				return new Bounds(transform.position + Vector3.Scale(local, scale), Vector3.Scale(size, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z))));
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;

		/// <summary>
		/// Never advanced here, as nothing is simulated; in Unity it grows while the system plays.
		/// </summary>
		public float time;
		public bool isPlaying { get; private set; }

		public EmissionModule emission => new EmissionModule(this);
		public bool enableEmission { set => emitting = value; }

		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}

		// Callers always include the children.
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				p.isPlaying = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
				p.isPlaying = false;
		}

		// Nothing is emitted or simulated: no particles are kept.
		public void Emit(int count) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}
}
