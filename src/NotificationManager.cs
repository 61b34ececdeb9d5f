using System;
using UnityEngine;

/// <summary>
/// Local notifications. There is no device to show them, so a scheduled one is logged with its
/// delay.
/// </summary>
public static class NotificationManager
{
	public static void SendGiftNotification(TimeSpan delay)
	{
		Schedule("Your free gift is ready", delay);
	}

	public static void SendNewChampionshipNotification(TimeSpan delay)
	{
		Schedule("A new championship has started", delay);
	}

	/// <summary>
	/// Asks whether the game was opened from a notification; without a device it never is.
	/// </summary>
	public static void CheckPushNotificationCallback()
	{
		Debug.Log("Notification: the game was not opened from a notification");
	}

	static void Schedule(string text, TimeSpan delay)
	{
		Debug.Log("Notification scheduled in " + Utils.RemainingTimeToString(delay) + ": " + text);
	}
}
