// Stand-in for the AppsFlyer attribution plugin: it reaches no service and sends no conversion data
// back; each call is written to the log and recorded in `calls`, where a test can read it.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static readonly List<string> calls = new List<string>();

	public static void setAppsFlyerKey(string key) { Record("setAppsFlyerKey(" + key + ")"); }
	public static void setAppID(string appID) { Record("setAppID(" + appID + ")"); }
	public static void trackAppLaunch() { Record("trackAppLaunch()"); }
	public static void loadConversionData(string callbackObject, string callbackMethod) { Record("loadConversionData(" + callbackObject + ", " + callbackMethod + ")"); }

	static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("[AppsFlyer] " + call);
	}
}
