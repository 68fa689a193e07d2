// Stand-in for the OS local-notification plugin (LocalNotification): not the vendor's code. It
// keeps a table of scheduled notifications (a resend replaces, a cancel removes) and logs each call.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
	static readonly Dictionary<int, (TimeSpan delay, string title, string message)> _scheduled = new Dictionary<int, (TimeSpan, string, string)>();

	/// <summary>The notifications now scheduled, by id.</summary>
	public static IReadOnlyDictionary<int, (TimeSpan delay, string title, string message)> Scheduled => _scheduled;

	public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound, bool vibrate, bool lights, string bigIcon)
	{
		_scheduled[id] = (delay, title, message);
		Debug.Log("[LocalNotification] Send " + id + " in " + delay + ": " + title + " / " + message);
	}

	public static void CancelNotification(int id)
	{
		_scheduled.Remove(id);
		Debug.Log("[LocalNotification] Cancel " + id);
	}
}
