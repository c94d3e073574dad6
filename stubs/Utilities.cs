// Stand-in for the phone's native plugin (Utilities): local notifications and the alert dialog, a device.
// It keeps the schedule (fire time from the delay; the same id replaces; cancel removes) and prints each
// scheduled, cancelled and shown item.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Utilities
{
	private static readonly Dictionary<int, DateTime> schedule = new Dictionary<int, DateTime>();

	public static void SendNotification(int id, long delaySeconds, string title, string message)
	{
		schedule[id] = DateTime.UtcNow.AddSeconds(delaySeconds);
		Debug.Log("Notification " + id + " at " + schedule[id].ToString("yyyy-MM-dd HH:mm") + ": " + title + ": " + message);
	}

	public static void CancelNotification(int id)
	{
		if (schedule.Remove(id)) Debug.Log("Notification " + id + " cancelled");
	}

	public static void ShowAlert(string title, string message, string button, string tag)
	{
		Debug.Log("Alert " + title + ": " + message + " [" + button + "]");
	}
}
