/*
 * Wraps the native store calls for product lookup and purchase launch. Both pass the offline
 * check, then nest the native request inside CheckSetup and CheckUserLogged callbacks with onError
 * at each level, and on reply deserialize the JSON into the matching store result. Neither calls
 * OfflineModeManager.Ping before the check. FetchProductInformation also logs a warning at each
 * stage, and the two differ in how errors reach the caller: product lookup wraps them in a
 * localized message, while purchase hands over the raw message.
 */
using LitJson;
using UnityEngine;
using TELVOVIO.Engine;

namespace TELVOVIO.ClanOfTheCloud
{
	public static class CloudBuilder_Store
    {
		public static void FetchProductInformation(string _fetchConfig, CloudBuilder_StoreDelegates.SuccessFetchProductInformation onSuccess, ErrorDelegate onError)
		{
            // These warnings mark each stage reached, from entry through setup, login, native
            // reply and error check, so a log shows where a lookup stopped.
            Debug.LogWarning("CloudBuilder_Store :: FetchProductInformation " + _fetchConfig);

            if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
            {
                return;
            }

            string methodName = "CStoreManager.FetchProductInformation()";
			bool needSetup = true;
			bool needUserLogged = true;

			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
                Debug.LogWarning("CloudBuilder_Store :: FetchProductInformation => Setup OK");
                CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    Debug.LogWarning("CloudBuilder_Store :: FetchProductInformation => UserLogged OK");
					CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    // The native callback is the first argument, and _fetchConfig follows it,
                    // passed unchanged.
                    CloudBuilderUnity.CStoreManager.FetchProductInformation (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        Debug.LogWarning("CloudBuilder_Store :: FetchProductInformation => FetchProduct OK");
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
                            Debug.LogWarning("CloudBuilder_Store :: FetchProductInformation => CheckError OK");
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
								// If parsing or onSuccess throws, the catch sends the exception to
								// onError through CatchExceptionError.
								onSuccess(JsonMapper.ToObject<CloudBuilder_StoreObjects.FetchProductInformationResult> (_jsonResult));
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
							// Wrapped in the localized fetch-error template, unlike the purchase
							// error in LaunchPurchase.
							onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcStoreFetchProductInformationError), _errorMessage));
							return;
						});
						return;
					}, _fetchConfig);
					return;
				}, onError);
				return;
			}, onError);
		}

		public static void LaunchPurchase(string _purchaseConfig, CloudBuilder_StoreDelegates.SuccessLaunchPurchase onSuccess, ErrorDelegate onError)
        {
            if (OfflineModeManager.CheckOfflineModeError(false, false, true, onError))
            {
                return;
            }

            string methodName = "CStoreManager.LaunchPurchase()";
			bool needSetup = true;
			bool needUserLogged = true;

			CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
				CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    CloudBuilderUnity.CStoreManager.LaunchPurchase (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);

								onSuccess(JsonMapper.ToObject<CloudBuilder_StoreObjects.LaunchPurchaseResult> (_jsonResult));
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
							// Passed to onError as it stands, with no localized template, so
							// callers receive the native message text.
							onError(_errorMessage);
							return;
						});
						return;
					}, _purchaseConfig);
					return;
				}, onError);
				return;
			}, onError);
        }
    }
}
