// Stand-in for the Google Analytics V4 plugin component: it sends nothing; each hit it is asked for
// is written to the log and recorded in `calls`, where a test can read it.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;
	public static readonly List<string> calls = new List<string>();

	public string androidTrackingCode;
	public string IOSTrackingCode;
	public string otherTrackingCode;
	public string productName;
	public string bundleIdentifier;
	public string bundleVersion;

	void Awake()
	{
		instance = this;
	}

	public void LogScreen(string title)
	{
		Record("LogScreen(" + title + ")");
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Record("LogEvent(" + category + ", " + action + ", " + label + ", " + value + ")");
	}

	public void LogTiming(string category, long interval, string name, string label)
	{
		Record("LogTiming(" + category + ", " + interval + ", " + name + ", " + label + ")");
	}

	public void LogTransaction(string transactionID, string affiliation, double revenue, double tax, double shipping, string currencyCode)
	{
		Record("LogTransaction(" + transactionID + ", " + affiliation + ", " + revenue + ", " + tax + ", " + shipping + ", " + currencyCode + ")");
	}

	static void Record(string call)
	{
		calls.Add(call);
		Debug.Log("[GoogleAnalyticsV4] " + call);
	}
}
