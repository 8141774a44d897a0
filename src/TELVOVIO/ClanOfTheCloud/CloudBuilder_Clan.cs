/*
 * Wraps the native clan calls for ping and setup in callbacks that log, check the returned error
 * code and deserialize the JSON reply. Ping first goes through the offline-mode check and
 * CheckSetup, then calls the native method; Setup calls the native method directly. In both, an
 * exception from parsing or from onSuccess is handed to CatchExceptionError together with onError,
 * and an error reported by the server is wrapped in a localized message.
 */
using UnityEngine;
using LitJson;
using TELVOVIO.Engine;

namespace TELVOVIO.ClanOfTheCloud
{
    public static class CloudBuilder_Clan
    {
		public static void Ping(CloudBuilder_ClanDelegates.SuccessPing onSuccess, ErrorDelegate onError)
        {
            // Called before the offline check, the same order the leaderboard and score calls in
            // CloudBuilder_Game use.
            OfflineModeManager.Ping();

            // When this returns true the method returns without calling onSuccess; whether onError
            // is called is up to CheckOfflineModeError, which receives it.
            if (OfflineModeManager.CheckOfflineModeError(false, true, true, onError))
            {
                return;
            }


            string methodName = "CClan.Ping()";

			bool needSetup = true;

            // The native ping is issued only from inside the callback handed to CheckSetup, with
            // onError passed as that check's failure path.
            CloudBuilderManager.Instance.CheckSetup(needSetup, methodName, delegate 
            {
                CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " ; " + methodName + " EXECUTING");
                CloudBuilderUnity.CClan.Ping (delegate (CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                    CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult, delegate {
                        try
                        {
                            CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
							// JsonMapper.ToObject maps the raw JSON onto PingResult; if it throws,
							// or onSuccess itself throws, the catch below routes the exception to
							// onError.
							onSuccess(JsonMapper.ToObject<CloudBuilder_ClanObjects.PingResult> (_jsonResult));
                        }
                        catch (System.Exception _exception)
                        {
                            CloudBuilderManager.CatchExceptionError(_exception, onError);
                        }
                        return;
                    }, delegate (string _errorMessage) {
                        onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcClanPingError), _errorMessage));
                        return;
                    });
                    return;
                });
                return;
            }, onError);
            
            
        }

		public static void Setup(string _setupConfig, CloudBuilder_ClanDelegates.SuccessSetup onSuccess, ErrorDelegate onError)
        {
            string methodName = "CClan.Setup()";

            CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " EXECUTING");
            // Setup goes through neither the offline check nor CheckSetup, and _setupConfig is
            // passed to the native layer unchanged.
            CloudBuilderUnity.CClan.Setup (_setupConfig, delegate (CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
				CloudBuilderManager.Instance.CheckError(methodName, _errorCode, _jsonResult, delegate {
					try
					{
						CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
						onSuccess(JsonMapper.ToObject<CloudBuilder_ClanObjects.SetupResult> (_jsonResult));
					}
					catch (System.Exception _exception)
					{
						CloudBuilderManager.CatchExceptionError(_exception, onError);
					}
					return;
				}, delegate (string _errorMessage) {
					// The server's message is inserted into a localized template looked up by key,
					// so the text the caller sees depends on the current localization.
					onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcClanSetupError), _errorMessage));
					return;
				});
				return;
			});
        }
    }
}
