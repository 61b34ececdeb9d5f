// Stand-in for the LeanTween tweening library: a small tween engine for the members the game calls. Tweens move
// positions or values over (scaled) time with the named ease, after their delay, with loops and callbacks, driven by
// a hidden runner object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This stub's ease list holds only eleven ease types, far fewer than real LeanTween's
/// LeanTweenType, so any other real ease name will not compile against it.
/// </summary>
public enum LeanTweenType
{
	linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeInQuart, easeOutQuart, easeInOutSine,
	easeInOutCirc, easeInBack, easeInOutBack
}

public class LTDescr
{
	internal enum Kind { Delay, Value, Move, MoveX, MoveY, MoveLocalX, MoveLocalY }
	enum Loop { None, Clamp, PingPong }

	static int lastId;
	internal GameObject target;
	internal Kind kind;
	internal bool dead;
	Vector3 from, to;
	float time, delay, passed;
	bool started, hasFrom;
	LeanTweenType ease = LeanTweenType.linear;
	Loop loop;
	Action onComplete, onStart;
	Action<object> onCompleteObject;
	object onCompleteParam, onUpdateParam;
	Action<float, object> onUpdate;

	public int uniqueId { get; } = ++lastId;
	public int id => uniqueId;

	internal LTDescr(GameObject target, Kind kind, Vector3 to, float time)
	{
		this.target = target;
		this.kind = kind;
		this.to = to;
		this.time = time;
	}

	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setFrom(float from) { this.from.x = from; hasFrom = true; return this; }
	public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete) { onCompleteObject = onComplete; return this; }
	public LTDescr setOnCompleteParam(object param) { onCompleteParam = param; return this; }
	public LTDescr setOnUpdate(Action<float, object> onUpdate) { this.onUpdate = onUpdate; return this; }
	public LTDescr setOnUpdateParam(object param) { onUpdateParam = param; return this; }
	public LTDescr setOnStart(Action onStart) { this.onStart = onStart; return this; }
	public LTDescr setLoopClamp() { loop = Loop.Clamp; return this; }
	// Callers loop for ever (-1).
	public LTDescr setLoopPingPong(int loops) { loop = Loop.PingPong; return this; }

	Vector3 Current()
	{
		Transform t = target.transform;
		return kind == Kind.MoveLocalX || kind == Kind.MoveLocalY ? t.localPosition : t.position;
	}

	// Advances by dt; answers true when the tween has finished.
	internal bool Advance(float dt)
	{
		if (delay > 0f)
		{
			delay -= dt;
			return false;
		}
		if (!started)
		{
			started = true;
			if (!hasFrom && kind >= Kind.Move)
			{
				Vector3 c = Current();
				from = kind == Kind.Move ? c : new Vector3(kind == Kind.MoveY || kind == Kind.MoveLocalY ? c.y : c.x, 0f, 0f);
			}
			onStart?.Invoke();
		}
		passed += dt;
		float r = time > 0f ? Math.Clamp(passed / time, 0f, 1f) : 1f;
		Apply(from + (to - from) * LeanTween.Ease(ease, r));
		if (r < 1f)
			return false;
		if (loop != Loop.None)
		{
			passed = 0f;
			if (loop == Loop.PingPong)
				(from, to) = (to, from);
			return false;
		}
		dead = true;
		onComplete?.Invoke();
		onCompleteObject?.Invoke(onCompleteParam);
		return true;
	}

	void Apply(Vector3 v)
	{
		if (kind == Kind.Delay)
			return;
		if (kind >= Kind.Move)
		{
			Transform t = target.transform;
			Vector3 p = Current();
			switch (kind)
			{
				case Kind.Move: p = v; break;
				case Kind.MoveX: case Kind.MoveLocalX: p.x = v.x; break;
				default: p.y = v.x; break;
			}
			if (kind == Kind.MoveLocalX || kind == Kind.MoveLocalY)
				t.localPosition = p;
			else
				t.position = p;
		}
		onUpdate?.Invoke(v.x, onUpdateParam);
	}
}

public static class LeanTween
{
	class Runner : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr t in tweens.ToArray())
				if (!t.dead && (t.target == null || t.Advance(Time.deltaTime)))
					Remove(t);
		}

		void OnDestroy()
		{
			tweens.Clear();
			runner = null;
		}
	}

	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static Runner runner;

	static LTDescr Add(GameObject target, LTDescr.Kind kind, Vector3 to, float time)
	{
		if (runner == null)
		{
			var go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<Runner>();
		}
		var t = new LTDescr(target, kind, to, time);
		tweens.Add(t);
		return t;
	}

	static void Remove(LTDescr t)
	{
		t.dead = true;
		tweens.Remove(t);
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(gameObject, LTDescr.Kind.Move, to, time); }
	public static LTDescr moveX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveY, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalX, new Vector3(to, 0f, 0f), time); }
	public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(gameObject, LTDescr.Kind.MoveLocalY, new Vector3(to, 0f, 0f), time); }

	public static LTDescr value(GameObject gameObject, float from, float to, float time)
	{
		return Add(gameObject, LTDescr.Kind.Value, new Vector3(to, 0f, 0f), time).setFrom(from);
	}

	public static LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time)
	{
		return value(gameObject, from, to, time).setOnUpdate(callOnUpdate);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
	{
		return Add(gameObject, LTDescr.Kind.Delay, Vector3.zero, delayTime).setOnComplete(callback);
	}

	public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback)
	{
		return Add(gameObject, LTDescr.Kind.Delay, Vector3.zero, delayTime).setOnComplete(callback);
	}

	public static void cancel(GameObject gameObject)
	{
		tweens.FindAll(t => t.target == gameObject).ForEach(Remove);
	}

	public static void cancel(GameObject gameObject, int uniqueId)
	{
		tweens.FindAll(t => t.target == gameObject && t.uniqueId == uniqueId).ForEach(Remove);
	}

	public static void cancel(int uniqueId)
	{
		tweens.FindAll(t => t.uniqueId == uniqueId).ForEach(Remove);
	}

	internal static float Ease(LeanTweenType e, float t)
	{
		const float s = 1.70158f, s2 = s * 1.525f;
		float u = 2f * t, v = u - 2f;
		switch (e)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2f - t);
			case LeanTweenType.easeInOutQuad: return t < .5f ? 2f * t * t : 1f - v * v / 2f;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeInQuart: return t * t * t * t;
			case LeanTweenType.easeOutQuart: return 1f - MathF.Pow(1f - t, 4f);
			case LeanTweenType.easeInOutSine: return (1f - MathF.Cos(MathF.PI * t)) / 2f;
			case LeanTweenType.easeInOutCirc: return t < .5f ? (1f - MathF.Sqrt(1f - u * u)) / 2f : (MathF.Sqrt(1f - v * v) + 1f) / 2f;
			case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
			case LeanTweenType.easeInOutBack: return t < .5f ? u * u * ((s2 + 1f) * u - s2) / 2f : (v * v * ((s2 + 1f) * v + s2) + 2f) / 2f;
			default: return t;
		}
	}
}
