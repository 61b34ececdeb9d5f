// Stand-in for the iTween tweening library: each tween is an iTween component on its GameObject, driven by the frame
// loop, that moves the object or a value with the named ease and calls back by method name on that object (the
// callers' own target) through SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeInCubic }

	string type, tweenName, onUpdate, onComplete;
	EaseType ease;
	float time, delay, passed;
	bool ignoreTimeScale, started, stopped;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, "value").from.x = Convert.ToSingle(args["from"]);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		// A new move replaces the moves running on the object.
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.type == "move")
				t.Dispose();
		Launch(target, args, "move").to = (Vector3)args["position"];
	}

	static iTween Launch(GameObject target, Hashtable args, string type)
	{
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.tweenName = args["name"] as string;
		t.time = Convert.ToSingle(args["time"]);
		t.delay = Convert.ToSingle(args["delay"]);
		t.ease = (EaseType)args["easetype"];
		t.ignoreTimeScale = args["ignoretimescale"] is bool b && b;
		t.onUpdate = args["onupdate"] as string;
		t.onComplete = args["oncomplete"] as string;
		if (type == "value")
			t.to.x = Convert.ToSingle(args["to"]);
		return t;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			if (t.tweenName == name)
				t.Dispose();
	}

	void Dispose()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped)
			return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			return;
		}
		if (!started)
		{
			started = true;
			if (type == "move")
				from = transform.position;
		}
		passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		float r = time > 0f ? Math.Min(passed / time, 1f) : 1f;
		switch (ease)
		{
			case EaseType.easeInOutQuad: r = r < .5f ? 2f * r * r : -1f + (4f - 2f * r) * r; break;
			case EaseType.easeInCubic: r = r * r * r; break;
		}
		Vector3 v = from + (to - from) * r;
		if (type == "move")
			transform.position = v;
		else if (onUpdate != null)
			gameObject.SendMessage(onUpdate, v.x);
		if (passed < time)
			return;
		Dispose();
		if (onComplete != null)
			gameObject.SendMessage(onComplete, null);
	}
}
