/*
 * Collects diagnostic text for the current failure in one shared static JSON object, shows error
 * popups, and ships the collected report through LogRequestManager.Send. Callers add entries with
 * AddErrorData while a failure unfolds, and the first call seeds the object with identity and
 * device fields. Every display method except DisplayMessage then sends the report with a stack
 * trace and clears it, so the next error starts a new report.
 */
namespace TELVOVIO.Engine
{
	using System.Collections.Generic;
	using UnityEngine;
	using LitJson;

	public class ErrorHandler : BaseMonoBehaviour
	{
		#region MEMBERS

		public const string ERROR_KEY = "errmsg";

		public const string ERROR_KEY_CHECK = "check";

		public const string ERROR_KEY_CODE = "code";

		public const string ERROR_KEY_COTC_SETUP = "setup";

		public const string ERROR_KEY_JSON = "json";

		public const string ERROR_KEY_METHOD = "method";

		public const string ERROR_KEY_BOOL = "bool";

		public const string ERROR_KEY_CHECK_CONTEST = "contest";

		public const string ERROR_KEY_AUTO_CONNECT = "autolog";

		public const string ERROR_KEY_END_GAME = "endgame";

		/// <summary>
		/// Shared by all callers; null means no report is in progress. AddErrorData creates it on
		/// first use and SendCurrentErrorData resets it to null.
		/// </summary>
		public static JsonData m_errorData = null;
		#endregion
		#region METHODS

		/// <summary>
		/// A repeated key appends instead of overwriting: adding "code" with "A" and then "B" gives
		/// "[code] A /// B".
		/// </summary>
		public static void AddErrorData(string pKey, string pValue)
		{
			if (m_errorData == null)
			{
				m_errorData = new JsonData();
				m_errorData["id"] = "logerror";
				// Falls back to the device identifier when the account has no gamer ID.
				m_errorData["uid"] = "[uid] " + ((!string.IsNullOrEmpty((string)Singleton<AccountManager>.Instance.userAccount.gamerID))  ? Singleton<AccountManager>.Instance.userAccount.gamerID.ToString() : SystemInfo.deviceUniqueIdentifier);
				m_errorData["date"] = "[date] " + System.DateTime.UtcNow;
				m_errorData["currentgame"] = "[currentgame] " + Singleton<AccountManager>.Instance.gameVersionParameters.productName;
				m_errorData["device_name"] = "[device_name] " + SystemInfo.deviceName;
				m_errorData["device_model"] = "[device_model] " + SystemInfo.deviceModel;
				m_errorData["device_id"] = "[device_id] " + SystemInfo.deviceUniqueIdentifier;
				m_errorData["os"] = "[os] " + SystemInfo.operatingSystem;
				m_errorData["graphics"] = "[graphics] " + SystemInfo.graphicsDeviceName;
				m_errorData["proc"] = "[proc] " + SystemInfo.processorType;
			}

			if (m_errorData.Keys.Contains(pKey))
			{
				string l_actualMessage = (string)m_errorData[pKey];
				m_errorData[pKey] = string.Format("{0} /// {1}", l_actualMessage, pValue);
			}
			else
			{
				// The first value for a key gets the key in brackets as a prefix, the same format
				// as the seeded fields.
				m_errorData[pKey] = string.Format("[{0}] {1}", pKey,pValue);
			}
		}

		public static PopUp DisplayMessage(string pTitle, string pMessage, List<EventDelegate> pOnValidDelegates = null)
		{
			return DisplaySimpleMessage(false, pTitle, pMessage, pOnValidDelegates);
		}

		public static PopUp DisplayMessageAndSendLog(string pTitle, string pMessage, List<EventDelegate> pOnValidDelegates = null)
		{			
			return DisplaySimpleMessage(true, pTitle, pMessage, pOnValidDelegates);
		}

		/// <summary>
		/// Uses an action box when delegates are given and a plain help box otherwise. The title is
		/// uppercased in both cases, and the report is sent only when pSendLog is true.
		/// </summary>
		private static PopUp DisplaySimpleMessage(bool pSendLog, string pTitle, string pMessage, List<EventDelegate> pOnValidDelegates = null)
		{
			PopUp l_pop = null; 
			if(pOnValidDelegates != null)
			{
				l_pop = PopUpTools.CreateActionBox(pTitle.ToUpper(), pMessage, pOnValidDelegates, string.Empty, null);
			}
			else
			{
				l_pop = PopUpTools.CreateHelpBox(pTitle.ToUpper(), pMessage, true);
			}

			if (pSendLog)
			{
				SendCurrentErrorData();
			}

			return l_pop;
		}

		/// <summary>
		/// Makes the same choice as DisplaySimpleMessage but with the error popup variants. It
		/// always sends the report and returns no popup.
		/// </summary>
		public static void DisplayMaskedMessage(string pTitle, string pMessage, List<EventDelegate> pOnValidDelegates = null)
		{
			if(pOnValidDelegates != null)
			{
				PopUpTools.CreateErrorActionBox(pTitle.ToUpper(), pMessage, pOnValidDelegates, string.Empty, null);
			}
			else
			{
				PopUpTools.CreateErrorHelpBox(pTitle.ToUpper(), pMessage, true, null);
			} 

			SendCurrentErrorData();
		}

		public static PopUp DisplayMessageWithChoices(string pTitle, string pMessage, List<EventDelegate> pChoice1Actions, string pChoice1Text, List<EventDelegate> pChoice2Actions, string pChoice2Text)
		{
			PopUp l_popup = PopUpTools.CreateErrorActionBoxWithChoices(pTitle.ToUpper(), pMessage, pChoice1Actions, pChoice1Text, pChoice2Actions, pChoice2Text);

			SendCurrentErrorData();

			return l_popup;
		}

		public static void SendCurrentErrorData()
		{	
			// Creating the object here through AddErrorData means a report with the seeded fields
			// still goes out even if nothing was recorded before the display.
			if (m_errorData == null)
			{
				AddErrorData("ErrorHandlerException", "Error stack not initialized when error displayed.");
			}

			// The stack trace is captured at this call, so it shows the display path rather than
			// where the error entries were added.
			m_errorData["ST"] = "[ST] " + StackTraceUtility.ExtractStackTrace();
			Singleton<LogRequestManager>.Instance.Send(m_errorData);
			// Clearing the object makes the next AddErrorData call seed a new report.
			m_errorData = null;
		}

		#endregion
	}
}
