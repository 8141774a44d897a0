/*
 * Starts AppsFlyer attribution once the account config returns its key. It sets the key and store
 * app ID, reports the launch and requests conversion data. That data comes back to
 * sendConversionData, which forwards it to analytics when that manager exists.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace TELVOVIO.Engine
{
	[Manager]
	public class AppsFlyerManager : Singleton<AppsFlyerManager>
	{
		static TELVOVIO.ErrorDelegate act;
		 
		void Start()
		{
			Singleton<AccountManager>.Instance.GetConfigsKey("appsflyer",(_value) =>
			{
				AppsFlyer.setAppsFlyerKey(_value);
				AppsFlyer.setAppID(Singleton<AccountManager>.Instance.gameVersionParameters.itunesStoreID);
				AppsFlyer.trackAppLaunch();
				// The callback target is this GameObject's name plus a method name string, so both
				// must match sendConversionData's object and method name.
				AppsFlyer.loadConversionData(name,"sendConversionData");
			},
				(_errorMessage) =>
			{
				// If the key lookup fails, AppsFlyer is never configured or started.
				return;
			});
		}

		void sendConversionData(string json){
			if(Singleton<AnalyticsManager>.Instance!=null){
				Singleton<AnalyticsManager>.Instance.SendAppsFlyerAttribution(json);
			}
		}

	}
}
