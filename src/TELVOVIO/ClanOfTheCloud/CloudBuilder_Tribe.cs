/*
 * Lists friends on a given network: after CheckSetup and CheckUserLogged, the native call receives
 * _network and _domain, and its JSON reply is deserialized into a ListNetworkFriendsResult. There
 * is no offline-mode check here, unlike the game score and store calls.
 */
using LitJson;
using TELVOVIO.Engine;

namespace TELVOVIO.ClanOfTheCloud
{
    public static class CloudBuilder_Tribe
    {
        public static void ListNetworkFriends(string _network, string _domain, CloudBuilder_TribeDelegates.SuccessListNetworkFriends onSuccess, ErrorDelegate onError)
        {
            string methodName = "CTribe.ListNetworkFriends()";
            bool needSetup = true;
			bool needUserLogged = true;

            CloudBuilderManager.Instance.CheckSetup (needSetup, methodName, delegate {
                CloudBuilderManager.Instance.CheckUserLogged (needUserLogged, methodName, delegate {
                    CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] CClan.isSetup() " + needSetup + " & CClan.isUserLogged() " + needUserLogged + " ; " + methodName + " EXECUTING");
                    CloudBuilderUnity.CTribe.ListNetworkFriends (delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult) {
                        // Exceptions from parsing or the callback go to CatchExceptionError;
                        // reported errors are wrapped in the localized friend-list template before
                        // they reach onError.
                        CloudBuilderManager.Instance.CheckError (methodName, _errorCode, _jsonResult, delegate {
							try
							{
								CloudBuilderManager.DebugLog (CloudBuilderManager.eDebugLogLevel.Info, "[COTC] " + methodName + " COMPLETE >> " + _jsonResult);
								onSuccess(JsonMapper.ToObject<CloudBuilder_TribeObjects.ListNetworkFriendsResult> (_jsonResult));
							}
							catch (System.Exception _exception)
							{
								CloudBuilderManager.CatchExceptionError(_exception, onError);
							}
							return;
						}, delegate (string _errorMessage) {
							onError(string.Format(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcTribeListNetworkFriendsError), _errorMessage));
							return;
						});
						return;
					}, _network, _domain);
					return;
				}, onError);
				return;
			}, onError);
		}
    }
}
