/*
 * Copies the tracking codes from the AnalyticsParameters asset, and the product name, bundle
 * identifier and version from GameVersionParameters, into the GoogleAnalyticsV4 component that
 * RequireComponent keeps on the same object.
 */
using UnityEngine;
using TELVOVIO.Engine.Analytics;
using TELVOVIO.Engine;

[RequireComponent(typeof(GoogleAnalyticsV4))]
[ExecuteInEditMode]
public class AnalyticsHookParameters : BaseMonoBehaviour
{
	private AnalyticsParameters analyticsParameters;
	private GameVersionParameters gameVersionParameters;

	private GoogleAnalyticsV4 google;

	private bool isSetup = false;

	public void SetupAnalyticsParameters()
	{
		// The flag is set before any copying, so only the first call does the work and every later
		// call returns at once.
		if(isSetup){
			return;
		}
		
		isSetup = true;

		if (google == null) {
			google = GetComponent<GoogleAnalyticsV4>();
		}

		if (analyticsParameters == null) {
			analyticsParameters = AnalyticsParameters.Get();
		}
		
		google.androidTrackingCode = analyticsParameters.AndroidTrackingCod;
		google.IOSTrackingCode = analyticsParameters.IOSTrackingCod;
		google.otherTrackingCode = analyticsParameters.OtherTrackingCod;

		if (gameVersionParameters == null) {
			gameVersionParameters = GameVersionParameters.Get();
		}
		
		google.productName = gameVersionParameters.productName;
		google.bundleIdentifier = gameVersionParameters.bundleIdentifier;
		google.bundleVersion = gameVersionParameters.bundleVersion;
	}
}
