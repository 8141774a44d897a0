/*
 * Hub of the backend calls. Sets the native library up from CloudBuilderParameters when it starts
 * and runs its idle tasks every frame, so that the queued results reach their callbacks on the main
 * thread. The CloudBuilder_* wrappers go through CheckSetup, CheckUserLogged and CheckError, and
 * read the key names of the server's data from keyValuesKeys and propertiesKeys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using TELVOVIO.Engine;

namespace TELVOVIO.ClanOfTheCloud
{
	[Manager]
	public class CloudBuilderManager : Singleton<CloudBuilderManager>
	{
		#region Enums
		public enum eDebugLogLevel
		{
			Info,
			Error,
		}

		// Environment of the backend application: each one has its own app key and secret.
		public enum eApplicationEnvironment
		{
			sandbox,
			prod,
		}

		// Names of the login networks, as the server knows them.
		public enum eConnectingNetwork
		{
			email,
			facebook,
			restore,
		}

		// Written in the RB (registerBy) field of the profile property.
		public enum eRegisterBy
		{
			app,
		}

		public enum eScoreSortingMethod
		{
			hightolow,
		}

		// Type codes of the transaction descriptions.
		public enum eTransactionTypeTinyJson
		{
			BB,
			CCR,
			EUD,
			EUFL,
			EUR,
			GE,
			GR,
			GS,
			IG,
			SC,
		}

		// Type and severity codes of the cheatDetections property.
		public enum eCheatTypeTinyJson
		{
			OPA,
			OPFS,
			OTA,
			SH,
		}

		public enum eCheatSeverityTinyJson
		{
			MN,
			CT,
		}
		#endregion Enums

		#region LocalizationKeys
		[Serializable]
		public class LocalizationKeys
		{
			[LocalizationKey] public string CotcCheckErrorMissingScore = "CotcCheckErrorMissingScore";
			[LocalizationKey] public string CotcCheckErrorNetworkError = "CotcCheckErrorNetworkError";
			[LocalizationKey] public string CotcClanPingError = "CotcClanPingError";
			[LocalizationKey] public string CotcClanSetupError = "CotcClanSetupError";
			[LocalizationKey] public string CotcClanSetupErrorTitle = "CotcClanSetupErrorTitle";
			[LocalizationKey] public string CotcErrorTitle = "CotcErrorTitle";
			[LocalizationKey] public string CotcGameCenteredScoreError = "CotcGameCenteredScoreError";
			[LocalizationKey] public string CotcGameKeyValueReadError = "CotcGameKeyValueReadError";
			[LocalizationKey] public string CotcGameScoreError = "CotcGameScoreError";
			[LocalizationKey] public string CotcOperationFailed = "CotcOperationFailed";
			[LocalizationKey] public string CotcStoreFetchProductInformationError = "CotcStoreFetchProductInformationError";
			[LocalizationKey] public string CotcTribeListNetworkFriendsError = "CotcTribeListNetworkFriendsError";
			[LocalizationKey] public string CotcUserBatchError = "CotcUserBatchError";
			[LocalizationKey] public string CotcUserChangeEmailError = "CotcUserChangeEmailError";
			[LocalizationKey] public string CotcUserChangePasswordError = "CotcUserChangePasswordError";
			[LocalizationKey] public string CotcUserGetGodchildrenError = "CotcUserGetGodchildrenError";
			[LocalizationKey] public string CotcUserGetGodfatherCodeError = "CotcUserGetGodfatherCodeError";
			[LocalizationKey] public string CotcUserGetGodfatherError = "CotcUserGetGodfatherError";
			[LocalizationKey] public string CotcUserGetPropertiesError = "CotcUserGetPropertiesError";
			[LocalizationKey] public string CotcUserGetPropertyError = "CotcUserGetPropertyError";
			[LocalizationKey] public string CotcUserKeyValueReadError = "CotcUserKeyValueReadError";
			[LocalizationKey] public string CotcUserKeyValueWriteError = "CotcUserKeyValueWriteError";
			[LocalizationKey] public string CotcUserLinkError = "CotcUserLinkError";
			[LocalizationKey] public string CotcUserLoginNetworkError = "CotcUserLoginNetworkError";
			[LocalizationKey] public string CotcUserLogoutError = "CotcUserLogoutError";
			[LocalizationKey] public string CotcUserMailPasswordError = "CotcUserMailPasswordError";
			[LocalizationKey] public string CotcUserOutlineError = "CotcUserOutlineError";
			[LocalizationKey] public string CotcUserPublishError = "CotcUserPublishError";
			[LocalizationKey] public string CotcUserPushEventError = "CotcUserPushEventError";
			[LocalizationKey] public string CotcUserResumeSessionError = "CotcUserResumeSessionError";
			[LocalizationKey] public string CotcUserSetGodfatherError = "CotcUserSetGodfatherError";
			[LocalizationKey] public string CotcUserSetProfileError = "CotcUserSetProfileError";
			[LocalizationKey] public string CotcUserSetPropertyError = "CotcUserSetPropertyError";
			[LocalizationKey] public string CotcUserTransactionError = "CotcUserTransactionError";
			[LocalizationKey] public string CotcUserUnlinkError = "CotcUserUnlinkError";
			[LocalizationKey] public string CotcUserUserExistError = "CotcUserUserExistError";
		}

		public LocalizationKeys localizationKeys = new LocalizationKeys();
		#endregion LocalizationKeys

		#region KeyValuesKeys
		// Keys of the key-values stored on the server. RemoteModelLoader picks one by its index in
		// this list (indexKey), so new keys go at the end.
		[Serializable]
		public class KeyValuesKeys
		{
			public string achats = "achats";
			public string avatars = "avatars";
			public string baseBalance = "baseBalance";
			public string boosters = "boosters";
			public string carteFidelite = "carteFidelite";
			public string chosenDream = "chosenDream";
			public string configs = "configs";
			public string contests = "contests";
			public string crystalsMultiplierData = "crystalsMultiplierData";
			public string dreams = "dreams";
			public string gameXP = "gameXP";
			public string games = "games";
			public string gamesPlayedToShowBoosters = "gamesPlayedToShowBoosters";
			public string godfatherRewards = "godfatherRewards";
			public string lastContestKnown = "lastContestKnown";
			public string lastEnerdjinnsUpdate = "lastEnerdjinnsUpdate";
			public string lastWheelPlayed = "lastWheelPlayed";
			public string newContestRewardRatio = "newContestRewardRatio";
			public string news = "news";
			public string newsCkecked = "newsChecked";
			public string popupDreamIOS = "popupDreamIOS";
			public string reviewMode = "reviewMode";
			public string socialDreamCount = "socialDreamCount";
			public string startGameDateTime = "startGameDateTime";
			public string tutorialDone = "tutorialDone";
			public string urlConfig = "urlConfig";
			public string versionMin = "versionMin";
		}

		public KeyValuesKeys keyValuesKeys = new KeyValuesKeys();
		#endregion KeyValuesKeys

		#region PropertiesKeys
		[Serializable]
		public class PropertiesKeys
		{
			public string profile = "profile";
			public string cheatDetections = "cheatDetections";
			public string campaign = "campaign";
		}

		public PropertiesKeys propertiesKeys = new PropertiesKeys();
		#endregion PropertiesKeys

		public CloudBuilderParameters parameters;

		public CloudBuilderEventListener eventsListener = new CloudBuilderEventListener();

		[HideInInspector]
		public bool setupIsComplete = false;

		public SuccessDelegate OnSetupComplete;

		protected override void Awake()
		{
			base.Awake();
			if (parameters == null)
			{
				parameters = Resources.Load("DreamcatcherParameters/" + typeof(CloudBuilderParameters).Name) as CloudBuilderParameters;
			}
		}

		void Start()
		{
			// A copy that did not become the instance is on its way out: only the instance sets up.
			if (Instance == this)
			{
				Setup();
			}
		}

		void Update()
		{
			CloudBuilderUnity.CClan.ProcessIdleTasks();
		}

		#region Setup
		void Setup()
		{
			Dictionary<string, object> setupConfig = new Dictionary<string, object>();
			try
			{
				setupConfig["uniqueCotcAppKey"] = parameters.uniqueCotcAppKey;
				setupConfig["uniqueCotcAppSecret"] = parameters.uniqueCotcAppSecret;
				setupConfig["deploymentEnvironment"] = parameters.deploymentEnvironment.ToString();
				setupConfig["allowUsingFacebook"] = parameters.allowUsingFacebook;
				setupConfig["allowAutoResume"] = parameters.allowAutoResume;
				setupConfig["forceFacebookSdk"] = parameters.forceFacebookSdk;
				setupConfig["connectTimeout"] = parameters.connectTimeout;
				setupConfig["httpTimeout"] = parameters.httpTimeout;
				setupConfig["disactiveRegisterForNotification"] = parameters.disactiveRegisterForNotification;
				setupConfig["httpVerbose"] = parameters.httpVerbose;
			}
			catch (Exception _exception)
			{
				CatchExceptionError(_exception, OnSetupError);
				return;
			}

			CloudBuilder_Clan.Setup(JsonMapper.ToJson(setupConfig), delegate(CloudBuilder_ClanObjects.SetupResult _setupResult)
			{
				setupIsComplete = true;
				if (OnSetupComplete != null)
				{
					OnSetupComplete();
				}
			}, OnSetupError);
		}

		void OnSetupError(string _errorMessage)
		{
			// Nothing works without the backend: the only way on is to try again.
			ErrorHandler.AddErrorData(ErrorHandler.ERROR_KEY_COTC_SETUP, _errorMessage);
			ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CotcClanSetupErrorTitle), _errorMessage, new List<EventDelegate>() { new EventDelegate(Setup) });
		}

		/// <summary>
		/// Registers this device for the notifications and the events of a domain.
		/// </summary>
		public void SetupPush(string _domain)
		{
			if (!parameters.disactiveRegisterForNotification)
			{
				CloudBuilderUnity.CUser.RegisterForNotification();
			}
			CloudBuilder_User.RegisterEventListener(_domain, delegate(string _errorMessage)
			{
				DebugLog(eDebugLogLevel.Error, "[COTC] SetupPush(" + _domain + ") FAILED >> " + _errorMessage);
			});
		}
		#endregion Setup

		#region Checks
		public void CheckSetup(bool _needSetup, string _methodName, SuccessDelegate onSuccess, ErrorDelegate onError)
		{
			if (_needSetup && !CloudBuilderUnity.CClan.isSetup())
			{
				CheckFailed("CClan.isSetup()", _methodName, onError);
				return;
			}
			onSuccess();
		}

		public void CheckUserLogged(bool _needUserLogged, string _methodName, SuccessDelegate onSuccess, ErrorDelegate onError)
		{
			if (_needUserLogged && !CloudBuilderUnity.CClan.isUserLogged())
			{
				CheckFailed("CClan.isUserLogged()", _methodName, onError);
				return;
			}
			onSuccess();
		}

		void CheckFailed(string _check, string _methodName, ErrorDelegate onError)
		{
			string errorMessage = "[COTC] " + _check + " False ; " + _methodName + " ABORTED";
			DebugLog(eDebugLogLevel.Error, errorMessage);
			if (onError != null)
			{
				onError(errorMessage);
			}
		}

		/// <summary>
		/// Runs onSuccess when the call went well, else onError with the name of the error that the
		/// server gave (as "KeyNotFound"), its message when it has no name, or the code.
		/// </summary>
		public void CheckError(string _methodName, CloudBuilderUnity.eErrorCode _errorCode, string _jsonResult, SuccessDelegate onSuccess, ErrorDelegate onError)
		{
			if (_errorCode == CloudBuilderUnity.eErrorCode.NoError)
			{
				onSuccess();
				return;
			}

			DebugLog(eDebugLogLevel.Error, "[COTC] " + _methodName + " ERROR " + (int)_errorCode + " >> " + _jsonResult);
			string errorMessage = _errorCode.ToString();
			try
			{
				CloudBuilder_Objects.ErrorResult errorResult = JsonMapper.ToObject<CloudBuilder_Objects.ErrorResult>(_jsonResult);
				if (!string.IsNullOrEmpty(errorResult.name))
				{
					errorMessage = errorResult.name;
				}
				else if (!string.IsNullOrEmpty(errorResult.message))
				{
					errorMessage = errorResult.message;
				}
			}
			catch (Exception)
			{
			}
			onError(errorMessage);
		}

		public static void CatchExceptionError(Exception _exception, ErrorDelegate onError)
		{
			DebugLog(eDebugLogLevel.Error, "[COTC] EXCEPTION >> " + _exception);
			if (onError != null)
			{
				onError(_exception.Message);
			}
		}

		public static void DebugLog(eDebugLogLevel _level, string _message)
		{
			if (_level == eDebugLogLevel.Error)
			{
				Debug.LogError(_message);
			}
			else
			{
				Debug.Log(_message);
			}
		}
		#endregion Checks

		#region Dates
		/// <summary>
		/// Reads a server date ("2016-03-09T16:47:44+0200", "...Z") as UTC. An empty date is the
		/// smallest date.
		/// </summary>
		public static DateTime IsoStringToDateTime(string _isoString)
		{
			if (string.IsNullOrEmpty(_isoString))
			{
				return DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc);
			}
			return DateTime.Parse(_isoString, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		public static string DateTimeToIsoString(DateTime _dateTime)
		{
			if (_dateTime.Kind == DateTimeKind.Local)
			{
				_dateTime = _dateTime.ToUniversalTime();
			}
			return _dateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Seconds since 1970-01-01 UTC, as a local date (the callers compare it with DateTime.Now).
		/// </summary>
		public static DateTime UnixTimeStampToDateTime(double _unixTimeStamp)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(_unixTimeStamp).ToLocalTime();
		}

		public static bool IsFirstDateDayBeforeSecondDateDay(DateTime _firstDate, DateTime _secondDate)
		{
			return _firstDate.Date < _secondDate.Date;
		}
		#endregion Dates
	}
}
