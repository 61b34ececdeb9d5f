using System;
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public static class Utils
{
	/// <summary>
	/// Time to count coins up: 0.5 s plus 0.01 s a coin, at most 2 s (100 coins take 1.5 s).
	/// </summary>
	public static float GetAnimateCoinsWonTime(int from, int to)
	{
		return Mathf.Min(2f, 0.5f + Mathf.Abs(to - from) * 0.01f);
	}

	/// <summary>
	/// After the delay, counts from `from` to `to` over GetAnimateCoinsWonTime, calling onUpdate every
	/// frame and onCompleted at the end. With playSound the counting sound loops meanwhile.
	/// </summary>
	public static IEnumerator AnimateCoinsWonCoroutine(int from, int to, Action<int> onUpdate, Action onCompleted, float delay = 0, bool playSound = true)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		float time = GetAnimateCoinsWonTime(from, to);
		PlaySoundResult loop = playSound && from != to ? MasterAudio.PlaySound("menu_coins_number_loop_sound") : null;
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			onUpdate(Mathf.RoundToInt(Mathf.Lerp(from, to, t / time)));
			yield return null;
		}
		onUpdate(to);

		if (loop != null && loop.ActingVariation != null)
		{
			loop.ActingVariation.Stop();
			MasterAudio.PlaySound("menu_coins_number_completed_sound");
		}
		if (onCompleted != null)
			onCompleted();
	}

	/// <summary>
	/// The value at t (0..1) from `from` to `to`: linear, or easeInBack (the jetpack's stop).
	/// </summary>
	public static float EaseValue(float from, float to, float t, LeanTweenType ease)
	{
		if (ease == LeanTweenType.easeInBack)
			t = t * t * (2.70158f * t - 1.70158f);
		return from + (to - from) * t;
	}

	/// <summary>
	/// "1:05:09" with an hour or more left (days count as hours), else "04:59".
	/// </summary>
	public static string RemainingTimeToString(TimeSpan time)
	{
		if (time.TotalHours >= 1)
			return string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
		return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
	}

	public static Color SetAlpha(Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	public static void SetLayerRecursively(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
			SetLayerRecursively(go.transform.GetChild(i).gameObject, layer);
	}
}
