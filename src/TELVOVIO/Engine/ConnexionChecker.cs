/*
 * Checks that the backend answers. Ping waits until the cloud setup is complete, then sends the
 * clan ping through AccountManager.ServerTime, which shares one ping among its callers (the library
 * hands every ping answer to the last callback given), and measures the round trip: on the answer,
 * ping holds it in seconds and the success callback runs; on an error, or when the setup is still
 * not complete after timeout seconds, the error callback runs. Offline, the wrapped ping refuses at
 * once (no other ping is then in flight), so it asks the library itself, which tells when the server
 * answers again.
 */
using System.Collections;
using TELVOVIO.ClanOfTheCloud;
using UnityEngine;

namespace TELVOVIO.Engine
{
	public class ConnexionChecker : BaseMonoBehaviour
	{
		public float ping = -1f;
		public float timeout = 10f;

		public void Ping(SuccessDelegate onSuccess, ErrorDelegate onError)
		{
			StartCoroutine(Pinging(onSuccess, onError));
		}

		private IEnumerator Pinging(SuccessDelegate onSuccess, ErrorDelegate onError)
		{
			float startTime = Time.realtimeSinceStartup;
			while (CloudBuilderManager.Instance == null || !CloudBuilderManager.Instance.setupIsComplete)
			{
				if (Time.realtimeSinceStartup - startTime > timeout)
				{
					if (onError != null)
					{
						onError("ConnexionChecker: the cloud setup is not complete");
					}
					yield break;
				}
				yield return null;
			}

			float sendTime = Time.realtimeSinceStartup;
			if (OfflineModeManager.IsOffline())
			{
				CloudBuilderUnity.CClan.Ping(delegate(CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult)
				{
					ping = Time.realtimeSinceStartup - sendTime;
					if (_errorCode == CloudBuilderUnity.eErrorCode.NoError && onSuccess != null)
					{
						onSuccess();
					}
					else if (_errorCode != CloudBuilderUnity.eErrorCode.NoError && onError != null)
					{
						onError(_jsonResult);
					}
				});
				yield break;
			}
			AccountManager.Instance.ServerTime(delegate(System.DateTime _serverTime)
			{
				ping = Time.realtimeSinceStartup - sendTime;
				if (onSuccess != null)
				{
					onSuccess();
				}
			},
			delegate(string _errorMessage)
			{
				if (onError != null)
				{
					onError(_errorMessage);
				}
			});
		}
	}
}
