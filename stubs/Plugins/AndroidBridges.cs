// Stand-in for the game's Android native bridges (installed-app detection and local notifications):
// no device is there, so no app is ever found installed and nothing is shown; each call is written
// to the log and recorded in `calls`, where a test can read it.
using System.Collections.Generic;
using UnityEngine;

public static class AppDetectorPlugin
{
	public static readonly List<string> calls = new List<string>();

	public static bool IsApplicationInstalled(string appIdentifier)
	{
		Record("IsApplicationInstalled(" + appIdentifier + ")");
		return false;
	}

	public static void LaunchApplication(string appIdentifier) { Record("LaunchApplication(" + appIdentifier + ")"); }
	public static void ProposeInstallation(string appIdentifier, string installURL) { Record("ProposeInstallation(" + appIdentifier + ", " + installURL + ")"); }

	static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("[AppDetectorPlugin] " + call);
	}
}

public static class LocalNotificationAndroid
{
	public static readonly List<string> calls = new List<string>();

	public static void ScheduleNotif(string id, string title, string text, int delayMilliseconds) { Record("ScheduleNotif(" + id + ", " + title + ", " + text + ", " + delayMilliseconds + ")"); }
	public static void Cancel(string id) { Record("Cancel(" + id + ")"); }

	static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("[LocalNotificationAndroid] " + call);
	}
}
