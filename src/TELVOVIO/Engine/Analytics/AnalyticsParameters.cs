/*
 * Holds the three platform tracking codes and loads the asset from Resources once, caching it
 * statically; if loading yields null, the next Get tries again.
 */
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO.Engine.Analytics
{
	public class AnalyticsParameters : BaseScriptableObject	
	{
		public string AndroidTrackingCod;
		public string IOSTrackingCod;
		public string OtherTrackingCod;

		private static AnalyticsParameters analyticsParameters;
		private static string path = "DreamcatcherParameters/AnalyticsParameters";

		public static AnalyticsParameters Get(){
			if(analyticsParameters == null){
				analyticsParameters = Resources.Load(path) as AnalyticsParameters;
			}

			return analyticsParameters;
		}
	}
}
