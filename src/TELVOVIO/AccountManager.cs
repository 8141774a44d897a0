using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO
{
	namespace Engine
	{
		/// <summary>
		/// Singleton component that holds the current account and every server-facing account call;
		/// other code, including the static contest-name properties further down, reaches it
		/// through Singleton&lt;AccountManager&gt;.Instance.
		/// </summary>
		[Manager]
		public class AccountManager : Singleton<AccountManager>
		{
			/// <summary>
			/// Sender address placed in the from field of the password mail that SendMailPassword
			/// asks the server to send.
			/// </summary>
			public const string ralverexContactEmail = "contact@studio.example";

			/// <summary>
			/// Write-only property: assigning a delegate subscribes it to the CloudBuilderManager
			/// setup-complete event, so callers write AddCallbackOnSetupComplete = handler rather
			/// than +=.
			/// </summary>
			public SuccessDelegate AddCallbackOnSetupComplete { set { Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.OnSetupComplete += value; } }
			/// <summary>
			/// Counterpart of the property above; assigning a delegate removes it from the same
			/// setup-complete event.
			/// </summary>
			public SuccessDelegate RemoveCallbackOnSetupComplete { set { Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.OnSetupComplete -= value; } }

			/// <summary>
			/// True only when the CloudBuilder client is set up and a user session exists;
			/// GetCurrentContest uses it to decide whether last-contest bookkeeping runs at once or
			/// waits for OnLoginComplete.
			/// </summary>
			public bool IsLoggedIn { get { return CloudBuilderUnity.CClan.isSetup() && CloudBuilderUnity.CClan.isUserLogged(); } }

			/// <summary>
			/// Local mirror of the server-side account; OnResultAllLogin replaces it with a fresh
			/// Account on each login, and FillUserAccount, Transaction results and the various
			/// key-value writes keep it current.
			/// </summary>
			public Account userAccount;

			/// <summary>
			/// Contest whose start/end window contains the last known server time; null until a
			/// contest check succeeds, and set back to null while GetCurrentContest refetches the
			/// list. Every Contest*Name property derives its key from it.
			/// </summary>
			public ClanOfTheCloud.CloudBuilder_Models.ContestKey currentContest;

			public bool gameStartedWithBoostersEnabled;
			/// <summary>
			/// Per-session UI flags; of these, Logout resets only bAlreadySeeAnonymousChooseDream.
			/// </summary>
			public bool bAlreadySeeInstallDjinnHouse;
			public bool bAlreadySeeChooseDream;
			public bool bAlreadySeeAnonymousChooseDream;
			public bool bAlreadySeeUseToken;

			public GameObject prefabEndOfContestPopup;

			/// <summary>
			/// Fired by FillUserAccount right after userAccountLoaded becomes true and before the
			/// caller's own success callback, including on the anonymous or null-outline short cut.
			/// </summary>
			public SuccessDelegate OnAccountLoaded;
			/// <summary>
			/// Executed after a fully successful login, once the account is filled and regeneration
			/// checked; GetCurrentContest may also add a one-shot handler here to defer contest
			/// bookkeeping until a user is logged in.
			/// </summary>
			public List<EventDelegate> OnLoginComplete;
			/// <summary>
			/// Executed by Logout after the session flags are reset and before the caller's
			/// onSuccess.
			/// </summary>
			public List<EventDelegate> OnLogoutComplete;
			/// <summary>
			/// Executed when the account refresh started by OnClickNoChangeAccount, for example on
			/// resume, succeeds.
			/// </summary>
			public List<EventDelegate> OnApplicationFocusAfterGetUserAccount;

			/// <summary>
			/// Set to true by Logout; the shown methods do not set it back to false.
			/// </summary>
			public bool hasJustLogout;

            [HideInInspector]
            public bool isSignedUp = false;

            [HideInInspector]
            public bool isTutoRunning = false;

			/// <summary>
			/// Becomes true when FillUserAccount finishes, whether it applied an outline or took
			/// the anonymous or null-outline short cut.
			/// </summary>
			private bool userAccountLoaded;
			public bool UserAccountLoaded { get { return userAccountLoaded; } }

			/// <summary>
			/// Cleared by Logout together with the tutorial and stamp-card flags.
			/// </summary>
			public bool isAnonymous;

			#region Configs
			/// <summary>
			/// Tuning values kept as ObscuredInt so they sit encoded in memory;
			/// CalculateEnerdjinnsToRegen grants one enerdjinn per enerdjinnsRegenWaitMinutes until
			/// the balance reaches enerdjinnsMaxNumber.
			/// </summary>
			public ObscuredInt enerdjinnsRegenWaitMinutes = 60;
			public ObscuredInt enerdjinnsMaxNumber = 3;
			public ObscuredInt godfatherMaturityDays = 5;
			[HideInInspector]
			public ObscuredInt neededGamesPlayedToShowBoosters = 2;
			#endregion Configs

			#region VariousPlayerPrefsKeys
			/// <summary>
			/// These hold key names, not values, for ObscuredPrefs entries: the saved email, the
			/// autologin id and secret pair read by Autologin and GetURL, and a booster-description
			/// skip flag.
			/// </summary>
			public ObscuredString playerPrefsLoginEmail = "login_email";
			public ObscuredString playerPrefsAutologinId = "autologin_id";
			public ObscuredString playerPrefsAutologinSecret = "autologin_secret";
			public ObscuredString playerPrefsSkipBoosterDescription = "skip_booster_description";

			/// <summary>
			/// Separate key names for the anonymous id and secret pair read by AutologinAnonymous,
			/// so anonymous and regular credentials can be stored and deleted independently.
			/// </summary>
			public ObscuredString playerPrefsAnonymousId = "anonymous_id";
			public ObscuredString playerPrefsAnonymousSecret = "anonymous_secret";
		
			#endregion VariousPlayerPrefsKeys

			#region Profile
			public Profile profileMenu;
			#endregion

			#region Url
			/// <summary>
			/// Loaded from Resources in Awake; supplies the bundle version and identifier, store id
			/// and product names used in version checks, URLs and transaction descriptions.
			/// </summary>
			public GameVersionParameters gameVersionParameters;
			#endregion

			#region ServerPing
			/// <summary>
			/// Coalescing state for server-time pings: while one ping is pending, further
			/// ServerTime callers are chained onto these delegates instead of sending a second
			/// ping.
			/// </summary>
			private DateTime serverPingTime = new DateTime();
			private bool serverPingPending = false;
			private ErrorDelegate OnServerPingError;
			private SuccessDateTimeDelegate OnServerPingSuccess;
			#endregion

			#region UrlConfig
			/// <summary>
			/// Same coalescing scheme for the URL config, plus the cached urlConfig, which is
			/// handed out without a new read once loaded.
			/// </summary>
			private bool urlConfigPending = false;
			private ErrorDelegate OnUrlConfigError;
			private SuccessObjectDelegate OnUrlConfigSuccess;
			private ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey urlConfig;
			#endregion

			#region Timer Other Account / Applcation Focus
			/// <summary>
			/// Timer pair for periodic account checks; Awake rewinds lastCheckedOtherAccount by one
			/// interval.
			/// </summary>
			public float intervalCheckOtherAccount = 60.0f;
			public float lastCheckedOtherAccount = 0.0f;
			#endregion

			#region LocalizationKeys
			/// <summary>
			/// Serializable bag of localization keys so they can be edited in the inspector; each
			/// field's value is the key passed to LocalizationManager.Get, and a key may differ
			/// from its field name, as ScoreRetry holds ScoreScreenRetry.
			/// </summary>
			[System.Serializable]
			public class LocalizationKeys
			{
				[LocalizationKey]
				public string BuyEnerdjinnsBonusTitle = "BuyEnerdjinnsBonusTitle";

				[LocalizationKey]
				public string BuyEnerdjinnsBonus = "BuyEnerdjinnsBonus";
			
				[LocalizationKey]
				public string BuyEnerdjinnsBonusPrice = "BuyEnerdjinnsBonusPrice";

				[LocalizationKey]
				public string BuyBoosterTokensTitle = "BuyBoosterTokensTitle";

				[LocalizationKey]
				public string BuyBoosterTokens = "BuyBoosterTokens";

				[LocalizationKey]
				public string BuyBoosterTokensPrice = "BuyBoosterTokensPrice";

				[LocalizationKey]
				public string CantGetContest = "CantGetContest";

				[LocalizationKey]
				public string CantGetContestTitle = "CantGetContestTitle";

				[LocalizationKey]
				public string CantGetGodfatherCodeTitle = "CantGetGodfatherCodeTitle";

				[LocalizationKey]
				public string CantGetGodfatherOutlineTitle = "CantGetGodfatherOutlineTitle";

				[LocalizationKey]
				public string CantGetUrlConfig = "CantGetUrlConfig";

				[LocalizationKey]
				public string CantGetUrl = "CantGetUrl";

				[LocalizationKey]
				public string CantGetUrlTitle = "CantGetUrlTitle";

				[LocalizationKey]
				public string CantGetXpTitle = "CantGetXpTitle";

				[LocalizationKey]
				public string CantLogoutTitle = "CantLogoutTitle";

				[LocalizationKey]
				public string CantLogout = "CantLogout";

				[LocalizationKey]
				public string CantFacebookLinkTitle = "CantFacebookLinkTitle";

				[LocalizationKey]
				public string CantFacebookUnlinkTitle = "CantFacebookUnlinkTitle";

				[LocalizationKey]
				public string CantFacebookPublishTitle = "CantFacebookPublishTitle";

				[LocalizationKey]
				public string CantSetDreamTitle = "CantSetDreamTitle";

				[LocalizationKey]
				public string CantSetDream = "CantSetDream";

				[LocalizationKey]
				public string CantSetXpTitle = "CantSetXpTitle";

				[LocalizationKey]
				public string CantStartGameTitle = "CantStartGameTitle";

				[LocalizationKey]
				public string CantStartGame = "CantStartGame";

				[LocalizationKey]
				public string CantStartGameNoBooster = "CantStartGameNoBooster";

				[LocalizationKey]
				public string CantStartGameNoEnerdjinn = "CantStartGameNoEnerdjinn";

				[LocalizationKey]
				public string CantUpdateProfileTitle = "CantUpdateProfileTitle";

				[LocalizationKey]
				public string CantValidateEndGameTitle = "CantValidateEndGameTitle";

				[LocalizationKey]
				public string CantValidateEndGame = "CantValidateEndGame";

				[LocalizationKey]
				public string ContestNotFound = "ContestNotFound";

				[LocalizationKey]
				public string DreamTickets = "DreamTickets";

				[LocalizationKey]
				public string FacebookAccountNotLinked = "FacebookAccountNotLinked";

				[LocalizationKey]
				public string FacebookAccountUnknown = "FacebookAccountUnknown";

				[LocalizationKey]
				public string GameNotFound = "GameNotFound";

				[LocalizationKey]
				public string GetProfileFail = "GetProfileFail";

				[LocalizationKey]
				public string LinkingPending = "LinkingPending";

				[LocalizationKey]
				public string LogoutPending = "LogoutPending";

				[LocalizationKey]
				public string NotificationNewGodchild = "NotificationNewGodchild";

				[LocalizationKey]
				public string PasswordMailTitle = "PasswordMailTitle";

				[LocalizationKey]
				public string PasswordMailBody = "PasswordMailBody";

				[LocalizationKey]
				public string PopupBuyBoosterTokensTitle = "PopupBuyBoosterTokensTitle";

				[LocalizationKey]
				public string PopupBuyEnerdjinnsTitle = "PopupBuyEnerdjinnsTitle";

				[LocalizationKey]
				public string PopupBuyEnerdjinns = "PopupBuyEnerdjinns";

				[LocalizationKey]
				public string PopupEndContestDescription = "PopupEndContestDescription";

				[LocalizationKey]
				public string PopupEndContestTitle = "PopupEndContestTitle";

				[LocalizationKey]
				public string PublishingGodfatherCodeTitle = "PublishingGodfatherCodeTitle";

				[LocalizationKey]
				public string PublishingGodfatherCode = "PublishingGodfatherCode";

				[LocalizationKey]
				public string PublishingScoreTitle = "PublishingScoreTitle";

				[LocalizationKey]
				public string PublishingScore = "PublishingScore";

				[LocalizationKey]
				public string PublishingScoreIOS = "PublishingScoreIOS";

				[LocalizationKey]
				public string PublishingScoreWithoutDream = "PublishingScoreWithoutDream";

				[LocalizationKey]
				public string PublishingPending = "PublishingPending";

				[LocalizationKey]
				public string RegenEnerdjinnsFailTitle = "RegenEnerdjinnsFailTitle";

				[LocalizationKey]
				public string Retry = "Retry";

				[LocalizationKey]
				public string RetryLater = "RetryLater";

				[LocalizationKey]
				public string ScoreScreenBackToMenu = "ScoreScreenBackToMenu";

				[LocalizationKey]
				public string ServerScriptError = "ServerScriptError";

				[LocalizationKey]
				public string SignOut = "SignOut";

				[LocalizationKey]
				public string TransactionSuccessfulTitle = "TransactionSuccessfulTitle";

				[LocalizationKey]
				public string TransactionSuccessful = "TransactionSuccessful";
			
				[LocalizationKey]
				public string TransactionFailTitle = "TransactionFailTitle";

				[LocalizationKey]
				public string TransactionFail = "TransactionFail";

				[LocalizationKey]
				public string TransactionPending = "TransactionPending";

				[LocalizationKey]
				public string UnknownProfileField = "UnknownProfileField";

				[LocalizationKey]
				public string UnlinkingPending = "UnlinkingPending";

				[LocalizationKey]
				public string Updating = "Updating";

				[LocalizationKey]
				public string LoginLoaderDefault = "LoginLoaderDefault";

				[LocalizationKey]
				public string SendingScore = "SendingScore";

				[LocalizationKey]
				public string No = "No";

				[LocalizationKey]
				public string Yes = "Yes";

				[LocalizationKey]
				public string	VersionCheckingPopupTitle = "VersionCheckingPopupTitle";

				[LocalizationKey]
				public string VersionCheckingPopupMessage = "VersionCheckingPopupMessage";

				[LocalizationKey]
				public string Install = "Install";

				[LocalizationKey]
				public string Back = "Back";

				[LocalizationKey]
				public string Cancel = "Cancel";

				[LocalizationKey]
				public string ScoreRetry = "ScoreScreenRetry";

				[LocalizationKey]
				public string NotifEnerdjinnsMaxTitle = "NotifEnerdjinnsMaxTitle";

				[LocalizationKey]
				public string NotifEnerdjinnsMaxBody = "NotifEnerdjinnsMaxBody";
			}

			/// <summary>
			/// Single instance read by every popup, error title and mail text built in this class.
			/// </summary>
			public LocalizationKeys localizationKeys = new LocalizationKeys();
			#endregion LocalizationKeys

			#region CheckCurrentContestWithTimerForInGame
			/// <summary>
			/// Time of the last contest check; CheckCurrentContest skips the server while fewer
			/// than secondsBetweenCheckCurrentContestPending seconds (180 by default) have passed
			/// since then and a contest is known.
			/// </summary>
			private DateTime lastCheckCurrentContestPending = new DateTime();
			public double secondsBetweenCheckCurrentContestPending = 180;
			#endregion CheckCurrentContestWithTimerForInGame


			#region CrossLoginTest
			/// <summary>
			/// Static values from the last contest-change reward, stored just before the
			/// end-of-contest popup prefab is added to the UI root.
			/// </summary>
			static public int previousJC = 0;
			static public int rewardJC = 0;
			public static List<string> testersCrossLogin = new List<string>() { "000000000000000000000001", "000000000000000000000002", "000000000000000000000003", "000000000000000000000004" };
			#endregion CrossLoginTest

			/// <summary>
			/// Prepares local state before anything else runs: makes sure an Account object exists,
			/// loads the version parameters and rewinds the account-check timer.
			/// </summary>
			protected override void Awake()
			{
				base.Awake();
				if (userAccount == null)
				{
					userAccount = new Account();
				}
				// The resource path is the folder plus the type name, so the asset must be named
				// GameVersionParameters; the as-cast leaves the field null if the asset is missing
				// or of another type.
				gameVersionParameters = Resources.Load("DreamcatcherParameters/" + typeof(GameVersionParameters).Name) as GameVersionParameters;
				// Starting one interval in the past, for example 60 becomes -60, makes
				// lastCheckedOtherAccount plus the interval equal 0 at startup.
				lastCheckedOtherAccount = -intervalCheckOtherAccount;
			}

			public void Start()
			{
				// Subscribes through the write-only property; the review-mode fetch then waits
				// until CloudBuilder setup has completed.
				AddCallbackOnSetupComplete = OnSetupComplete;
            }

            /// <summary>
            /// Unsubscribes itself before fetching, so a later setup-complete event does not
            /// trigger the fetch again through this handler.
            /// </summary>
            public void OnSetupComplete()
            {
                RemoveCallbackOnSetupComplete = OnSetupComplete;
                GetReviewMode();
            }

			#region PlayerPrefs
			/// <summary>
			/// Forgets the saved autologin credentials, for example before a different account is
			/// used.
			/// </summary>
			public void DeleteAutologinPlayerPrefs()
			{
				// Overwriting with empty strings and saving before DeleteKey means the persisted
				// values are already empty even though no Save call follows the deletions.
				ObscuredPrefs.SetString(playerPrefsAutologinId, string.Empty);
				ObscuredPrefs.SetString(playerPrefsAutologinSecret, string.Empty);
				ObscuredPrefs.Save();
				ObscuredPrefs.DeleteKey(playerPrefsAutologinId);
				ObscuredPrefs.DeleteKey(playerPrefsAutologinSecret);
			}

			public void DeleteAutologinAnonymousPlayerPrefs()
			{
				// Same overwrite, save, then delete sequence for the anonymous id and secret.
				ObscuredPrefs.SetString(playerPrefsAnonymousId, string.Empty);
				ObscuredPrefs.SetString(playerPrefsAnonymousSecret, string.Empty);
				ObscuredPrefs.Save();
				ObscuredPrefs.DeleteKey(playerPrefsAnonymousId);
				ObscuredPrefs.DeleteKey(playerPrefsAnonymousSecret);
			}

			public void DeleteEmailPlayerPrefs()
			{
				// Same sequence for the remembered login email.
				ObscuredPrefs.SetString(playerPrefsLoginEmail, string.Empty);
				ObscuredPrefs.Save();
				ObscuredPrefs.DeleteKey(playerPrefsLoginEmail);
			}
			#endregion PlayerPrefs

			#region ServerTime
			/// <summary>
			/// Login can only proceed once the CloudBuilder manager reports that its setup
			/// finished.
			/// </summary>
			public bool IsReadyToLogin()
			{
				return Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.setupIsComplete;
			}

			/// <summary>
			/// Returns the server's current UTC time through onSuccess. In anonymous mode the
			/// device clock is used and no request is made. If a ping is already pending the
			/// callbacks are chained onto it, otherwise a new ping starts; chained error callbacks
			/// later receive null instead of the message.
			/// </summary>
			public void ServerTime(SuccessDateTimeDelegate onSuccess, ErrorDelegate onError)
			{
				if(OfflineModeManager.IsAnonymous())
                {
					if(onSuccess != null)
						onSuccess(DateTime.UtcNow);
					return;
				}

				if (serverPingPending)
				{
					// Chained callbacks are fired and cleared together by
					// ExecuteServerPingCallbacks when the pending ping resolves.
					OnServerPingError += onError;
					OnServerPingSuccess += onSuccess;
				}
				else
				{
					GetServerTime(onSuccess, onError);
				}
			}


			/// <summary>
			/// Marks the ping pending and sends it. On reply, queued callers run first through
			/// ExecuteServerPingCallbacks and the initiating caller runs last.
			/// </summary>
			private void GetServerTime(SuccessDateTimeDelegate onSuccess, ErrorDelegate onError)
			{
				serverPingPending = true;
				ClanOfTheCloud.CloudBuilder_Clan.Ping(delegate(ClanOfTheCloud.CloudBuilder_ClanObjects.PingResult _pingResult)
				{
					// The cached time feeds the queued callbacks; the utc string is parsed again
					// for the initiating caller because ExecuteServerPingCallbacks resets
					// serverPingTime to default after using it.
					serverPingTime = ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)_pingResult.utc);
					ExecuteServerPingCallbacks(true);
					if (onSuccess != null)
						onSuccess(ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)_pingResult.utc));
				},
				delegate(string _errorMessage)
				{
					ExecuteServerPingCallbacks(false);
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Builds the crystal progress-bar model for a crystal count. Without login every field
			/// is empty or zero. With a dream priced above zero, the text shows crystals left over
			/// after whole tokens against the price and dreamTokens comes from the dream's own
			/// conversion; otherwise the text is the plain total and tokens are 0.
			/// </summary>
			public static ClanOfTheCloud.CloudBuilder_Models.DorrolixCrystalProgressByDream DorrolixCrystalsBarProgress(int crystals)
			{
				var ret = new ClanOfTheCloud.CloudBuilder_Models.DorrolixCrystalProgressByDream();
				if (!Singleton<AccountManager>.Instance.IsLoggedIn)
				{
					ret.crystalProgressText = string.Empty;
					ret.dreamTokens = 0;
					ret.price = 0;
					return ret;
				}

				// A missing DreamManager or dream counts as a price of 0, which selects the
				// plain-total branch.
				var priceForOneToken = Singleton<DreamManager>.Instance != null && Singleton<DreamManager>.Instance.dream != null ? Singleton<DreamManager>.Instance.dream.crystalPrice : 0;
				if (priceForOneToken > 0)
				{
					// The remainder is progress toward the next token only, e.g. 2500 crystals at
					// price 1000 give 500 and a text of 500 / 1000 after thousand separation;
					// whole tokens are counted by ConvertCrystalsToTickets.
					var progressOfTokens = crystals % priceForOneToken;
						ret.crystalProgressText = progressOfTokens.ToString().MakeThousandSeparations() + " / " + priceForOneToken.ToString().MakeThousandSeparations();
						ret.dreamTokens = Singleton<DreamManager>.Instance.dream.ConvertCrystalsToTickets(crystals);
				}
				else 
				{
					ret.crystalProgressText = crystals.ToString().MakeThousandSeparations();
					ret.dreamTokens = 0;
				}

				// price is filled on both branches, so a 0 tells callers that no dream price
				// applies.
				ret.price = priceForOneToken;

				return ret;
			}

			/// <summary>
			/// Clears the pending flag first, fires only the queue matching the outcome (errors
			/// with a null message, successes with the cached time), then empties both queues and
			/// resets the cached time so it never carries over to the next ping.
			/// </summary>
			private void ExecuteServerPingCallbacks(bool _success)
			{
				serverPingPending = false;
				if (!_success && OnServerPingError != null)
				{
					OnServerPingError(null);
				}
				else if (_success && OnServerPingSuccess != null)
				{
					OnServerPingSuccess(serverPingTime);
				}

				OnServerPingError = null;
				OnServerPingSuccess = null;
				serverPingTime = new DateTime();
			}
			#endregion ServerTime

			#region UrlConfig
			/// <summary>
			/// Delivers the URL configuration. Offline it returns whatever is cached, possibly
			/// null, without a request. Online a cached config is returned at once; otherwise
			/// callers join an in-flight read or start a new one.
			/// </summary>
			public void UrlConfig(SuccessObjectDelegate onSuccess, ErrorDelegate onError)
			{
				if (OfflineModeManager.IsOffline())
				{
					if (onSuccess != null)
						onSuccess(urlConfig);
					return;
				}

				// A cached config answers synchronously, which FacebookPublishScore relies on when
				// it calls GetURL from inside an UrlConfig callback.
				if (urlConfig != null && onSuccess != null)
				{
					onSuccess(urlConfig);
				}
				else if (urlConfigPending)
				{
					OnUrlConfigError += onError;
					OnUrlConfigSuccess += onSuccess;
				}
				else
				{
					GetUrlConfig(onSuccess, onError);
				}
			}


			/// <summary>
			/// Reads the URL config key from the game domain and deserializes it with LitJson into
			/// UrlConfigKey; the cache is set before any callback runs, so queued and initiating
			/// callers see the same object and later calls hit the cached branch.
			/// </summary>
			private void GetUrlConfig(SuccessObjectDelegate onSuccess, ErrorDelegate onError)
			{
				urlConfigPending = true;
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.urlConfig,
					delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
					{
						urlConfig = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey>((string)_keyValueReadResult.value);
						ExecuteUrlConfigCallbacks(true);
						if (onSuccess != null)
							onSuccess(urlConfig);
					},
					delegate(string _errorMessage)
					{
						ExecuteUrlConfigCallbacks(false);
						onError(_errorMessage);
					});
			}


			/// <summary>
			/// Mirrors ExecuteServerPingCallbacks: pending cleared, matching queue fired with
			/// errors receiving null, both queues emptied. The cached urlConfig itself is kept.
			/// </summary>
			private void ExecuteUrlConfigCallbacks(bool _success)
			{
				urlConfigPending = false;
				if (!_success && OnUrlConfigError != null)
				{
					OnUrlConfigError(null);
				}
				else if (_success && OnUrlConfigSuccess != null)
				{
					OnUrlConfigSuccess(urlConfig);
				}

				OnUrlConfigError = null;
				OnUrlConfigSuccess = null;
			}
		
			/// <summary>
			/// Destinations resolved by GetURL; each value has a case in its switch.
			/// </summary>
			public enum eRalverexUrls
			{
				RalverexWebsite,
				RalverexWebsiteDreamProgress,
				RalverexWebsiteFacebookLanding,
				FAQ,
				PrivacyPolicy,
				TermsOfService,
				ClanOfTheCloud,
				RalverexLogs,
				RalverexCrossLogin,
				RalverexWebsiteChooseDream,
				RalverexWebsitePlayJackpot,
				RalverexCGU,
			}

			/// <summary>
			/// Resolves the destination and opens it with Application.OpenURL; any resolution
			/// failure shows the generic localized cannot-get-URL message and the detailed error
			/// text is dropped.
			/// </summary>
			public void OpenUrl(eRalverexUrls _url)
			{
				GetURL(_url,
					delegate(string url)
					{
						Application.OpenURL(url);
					},
					delegate(string _errorMessage) {
						ErrorHandler.DisplayMessage(LocalizationManager.Get(localizationKeys.CantGetUrlTitle), LocalizationManager.Get(localizationKeys.CantGetUrl));
					});
			}

			/// <summary>
			/// Maps a destination to a concrete URL from the URL config. Most values return a
			/// config field unchanged. The web-account destinations add a dest name, the gamer id,
			/// the stored autologin secret and the bundle identifier as url scheme; the Facebook
			/// landing page adds the Android bundle id and the iOS store id; the CGU link adds the
			/// language code.
			/// </summary>
			public void GetURL(eRalverexUrls _url, SuccessStringDelegate onSuccess, ErrorDelegate onError)
			{
				UrlConfig(delegate(object _urlConfig)
				{
					// A null payload and a payload of the wrong type are reported with distinct
					// messages, and upstream errors are wrapped with the same AccountManager :::
					// GetURL failed prefix.
					if (_urlConfig != null)
					{
						ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey urlConfigKey = _urlConfig as ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey;
						if (urlConfigKey != null)
						{
							switch (_url)
							{
								case eRalverexUrls.RalverexWebsite:
									onSuccess(urlConfigKey.ralverexWebsite);
									break;

								case eRalverexUrls.RalverexWebsiteFacebookLanding:
									onSuccess(urlConfigKey.ralverexWebsite + "/play/?app_android=" + gameVersionParameters.bundleIdentifier + "&app_ios=" + gameVersionParameters.itunesStoreID);
									break;

								// The secret is read from ObscuredPrefs at call time, so the link
								// carries whatever is stored under the autologin secret key at
								// that moment, together with the gamer id currently in
								// userAccount.
								case eRalverexUrls.RalverexWebsiteDreamProgress:
									onSuccess(urlConfigKey.webaccount + "?dev=1" + "&dest=dreamprogress" + "&gamer_id=" + Singleton<AccountManager>.Instance.userAccount.gamerID + "&gamer_secret=" + ObscuredPrefs.GetString(Singleton<AccountManager>.Instance.playerPrefsAutologinSecret) + "&urlscheme=" + Singleton<AccountManager>.Instance.gameVersionParameters.bundleIdentifier);
									break;

								case eRalverexUrls.RalverexWebsiteChooseDream:
									onSuccess(urlConfigKey.webaccount + "?dev=1" + "&dest=choosedream" + "&gamer_id=" + Singleton<AccountManager>.Instance.userAccount.gamerID + "&gamer_secret=" + ObscuredPrefs.GetString(Singleton<AccountManager>.Instance.playerPrefsAutologinSecret) + "&urlscheme=" + Singleton<AccountManager>.Instance.gameVersionParameters.bundleIdentifier);
									break;

                                case eRalverexUrls.RalverexWebsitePlayJackpot:
                                    onSuccess(urlConfigKey.webaccount + "?dev=1" + "&dest=jackpot" + "&gamer_id=" + Singleton<AccountManager>.Instance.userAccount.gamerID + "&gamer_secret=" + ObscuredPrefs.GetString(Singleton<AccountManager>.Instance.playerPrefsAutologinSecret) + "&urlscheme=" + Singleton<AccountManager>.Instance.gameVersionParameters.bundleIdentifier);
                                    break;

                                case eRalverexUrls.FAQ:
									onSuccess(urlConfigKey.ralverexWebsiteFAQ);
									break;

								case eRalverexUrls.PrivacyPolicy:
									onSuccess(urlConfigKey.ralverexWebsitePrivacyPolicy);
									break;

								case eRalverexUrls.TermsOfService:
									onSuccess(urlConfigKey.ralverexWebsiteTermOfServices);
									break;

								case eRalverexUrls.ClanOfTheCloud:
									onSuccess(urlConfigKey.clanOfTheCloudWebsite);
									break;

								case eRalverexUrls.RalverexLogs:
									onSuccess(urlConfigKey.ralverexLogs);
									break;

								case eRalverexUrls.RalverexCrossLogin:
									onSuccess(urlConfigKey.ralverexCrossLogin);
									break;

								case eRalverexUrls.RalverexCGU:
									// The language code is appended with no separator, so the cgu
									// config value must already end exactly where the code
									// belongs.
									onSuccess(urlConfigKey.cgu + Singleton<LocalizationManager>.Instance.LanguageCode);
									break;
							}
						}
						else
						{
							onError("AccountManager ::: GetURL failed (_urlConfig bad type)");
						}
					}
					else
					{
						onError("AccountManager ::: GetURL failed (_urlConfig is null)");
					}
				},
				delegate(string _errorMessage)
				{
					onError("AccountManager ::: GetURL failed (" + _errorMessage + ")");
				});
			}
			#endregion UrlConfig

			#region Autologin
			/// <summary>
			/// Resumes a saved session with the autologin id and secret. The contest check runs
			/// first so ContestName resolves to the current contest instead of UNK when the
			/// ContestLogin batch parameters are built; that batch is chained to the session call
			/// through the thenBatch option.
			/// </summary>
			public void Autologin(SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				CheckCurrentContest(delegate()
				{
					// Batch parameters for ContestLogin in the game domain, scoped by the current
					// contest name obtained by the check just above.
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestLogin.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");

					Dictionary<string, object> thenBatch = new Dictionary<string, object>();
					thenBatch["domain"] = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					thenBatch["name"] = "ContestLogin";
					thenBatch["params"] = _batchReward;

					Dictionary<string, object> options = new Dictionary<string, object>();
					// The thenBatch option names a batch, its domain and parameters for the server
					// to chain after the login call, so login and contest login share one request.
					options["thenBatch"] = thenBatch;

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["id"] = ObscuredPrefs.GetString(playerPrefsAutologinId);
					batchParams["secret"] = ObscuredPrefs.GetString(playerPrefsAutologinSecret);
					batchParams["options"] = options;
					ClanOfTheCloud.CloudBuilder_User.ResumeSession(JsonMapper.ToJson(batchParams),
																   delegate(ClanOfTheCloud.CloudBuilder_UserObjects.ResumeSessionResult _resumeSessionResult)
																   {
																	   // The account counts as Facebook-logged when the
																	   // returned network string equals the facebook enum
																	   // name.
																	   OnResultAllLogin(_resumeSessionResult, _resumeSessionResult.network == ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(), onSuccess);
																   },
																   delegate(string _errorMessage)
																   {
																	   onError(_errorMessage);
																   });
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Same flow as Autologin, but resumes the session with the anonymous id and secret
			/// pair.
			/// </summary>
			public void AutologinAnonymous(SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				CheckCurrentContest(delegate ()
				{
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestLogin.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");

					Dictionary<string, object> thenBatch = new Dictionary<string, object>();
					thenBatch["domain"] = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					thenBatch["name"] = "ContestLogin";
					thenBatch["params"] = _batchReward;

					Dictionary<string, object> options = new Dictionary<string, object>();
					options["thenBatch"] = thenBatch;

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["id"] = ObscuredPrefs.GetString(playerPrefsAnonymousId);
					batchParams["secret"] = ObscuredPrefs.GetString(playerPrefsAnonymousSecret);
					batchParams["options"] = options;
					ClanOfTheCloud.CloudBuilder_User.ResumeSession(JsonMapper.ToJson(batchParams),
																   delegate (ClanOfTheCloud.CloudBuilder_UserObjects.ResumeSessionResult _resumeSessionResult)
																   {
																	   OnResultAllLogin(_resumeSessionResult, _resumeSessionResult.network == ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(), onSuccess);
																   },
																   delegate (string _errorMessage)
																   {
																	   onError(_errorMessage);
																   });
				},
				delegate (string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Training login with no server call: switches OfflineModeManager to anonymous and
			/// feeds an empty outline to OnResultAllLogin, where FillUserAccount and
			/// CheckEnerdjinnsRegen both short-cut because anonymous mode is now set.
			/// </summary>
			public void LoginEntrainement(SuccessLoginDelegate onSuccess, ErrorDelegate onError){
				OfflineModeManager.SetAnonymous(true);

				OnResultAllLogin(new ClanOfTheCloud.CloudBuilder_Objects.OutlineJson(), false, onSuccess);
			}

			/// <summary>
			/// Logs in anonymously through CloudBuilder and routes the result through
			/// OnResultAllLogin; unlike the other routes it runs no contest check and chains no
			/// ContestLogin batch.
			/// </summary>
			public void LoginAnonymous(SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.LoginAnonymous(
				delegate (ClanOfTheCloud.CloudBuilder_UserObjects.LoginNetworkResult _loginNetworkResult)
				{
					OnResultAllLogin(_loginNetworkResult, false, onSuccess);
				},
				delegate (string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Email and password login on the email network, with the same contest check first and
			/// the same ContestLogin chaining as Autologin.
			/// </summary>
			public void LoginWithBasic(string _email, string _password, SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				Singleton<AccountManager>.Instance.CheckCurrentContest(delegate()
				{
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestLogin.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");

					Dictionary<string, object> thenBatch = new Dictionary<string, object>();
					thenBatch["domain"] = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					thenBatch["name"] = "ContestLogin";
					thenBatch["params"] = _batchReward;

					Dictionary<string, object> options = new Dictionary<string, object>();
					options["thenBatch"] = thenBatch;

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["network"] = ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.email.ToString();
					batchParams["id"] = _email;
					batchParams["secret"] = _password;
					batchParams["options"] = options;
					ClanOfTheCloud.CloudBuilder_User.LoginNetwork(JsonMapper.ToJson(batchParams),
																  delegate(ClanOfTheCloud.CloudBuilder_UserObjects.LoginNetworkResult _loginNetworkResult)
																  {
																	  OnResultAllLogin(_loginNetworkResult, false, onSuccess);
																  },
																  delegate(string _errorMessage)
																  {
																	  onError(_errorMessage);
																  });
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Logs in on the restore network with a password-reset short code instead of an email.
			/// </summary>
			public void LoginWithBasicPasswordReset(string _shortCode, string _newPassword, SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				Singleton<AccountManager>.Instance.CheckCurrentContest(delegate()
				{
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestLogin.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");

					Dictionary<string, object> thenBatch = new Dictionary<string, object>();
					thenBatch["domain"] = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					thenBatch["name"] = "ContestLogin";
					thenBatch["params"] = _batchReward;

					Dictionary<string, object> options = new Dictionary<string, object>();
					options["thenBatch"] = thenBatch;

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["network"] = ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.restore.ToString();
					batchParams["id"] = string.Empty;
					// The id stays empty and the secret joins code and new password with a colon,
					// e.g. code AB12 and password pw give AB12:pw.
					batchParams["secret"] = _shortCode + ":" + _newPassword;
					batchParams["options"] = options;
					ClanOfTheCloud.CloudBuilder_User.LoginNetwork(JsonMapper.ToJson(batchParams),
																  delegate(ClanOfTheCloud.CloudBuilder_UserObjects.LoginNetworkResult _loginNetworkResult)
																  {
																	  OnResultAllLogin(_loginNetworkResult, false, onSuccess);
																  },
																  delegate(string _errorMessage)
																  {
																	  onError(_errorMessage);
																  });
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Logs in through the Facebook network with ContestLogin chained; the result is always
			/// treated as Facebook-logged when passed to OnResultAllLogin.
			/// </summary>
			public void LoginWithFacebook(bool _preventRegistration, SuccessLoginDelegate onSuccess, ErrorDelegate onError)
			{
				Singleton<AccountManager>.Instance.CheckCurrentContest(delegate()
				{
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestLogin.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");

					Dictionary<string, object> thenBatch = new Dictionary<string, object>();
					thenBatch["domain"] = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					thenBatch["name"] = "ContestLogin";
					thenBatch["params"] = _batchReward;

					Dictionary<string, object> options = new Dictionary<string, object>();
					options["thenBatch"] = thenBatch;
					// preventRegistration is only added when requested; without it the option is
					// simply absent from the request.
					if (_preventRegistration)
					{
						options["preventRegistration"] = true;
					}

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["network"] = ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString();
					batchParams["options"] = options;
					ClanOfTheCloud.CloudBuilder_User.LoginNetwork(JsonMapper.ToJson(batchParams),
																  delegate(ClanOfTheCloud.CloudBuilder_UserObjects.LoginNetworkResult _loginNetworkResult)
																  {
																	  OnResultAllLogin(_loginNetworkResult, true, onSuccess);
																  },
																  delegate(string _errorMessage)
																  {
																	  onError(_errorMessage);
																  });
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			#region Version
			/// <summary>
			/// Compares the app's bundleVersion with a minimum version stored in the private
			/// key-value store. Being offline, a missing or empty stored value, a KeyNotFound
			/// error, missing local version data or an exact string match all count as success.
			/// Otherwise the versions are compared part by part and, if the stored minimum is
			/// higher, onNewVersionFound runs and an install popup opens, and onSuccess is not
			/// called.
			/// </summary>
			public void CheckVersionMin(SuccessDelegate onSuccess, SuccessDelegate onNewVersionFound, ErrorDelegate onError, string forceVersion = "")
			{
                forceVersion = string.Empty;
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("private",
				                                              Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.versionMin,
				                                              delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
				{
					// Offline mode is tested inside the callback, after the read has already
					// returned.
					if (OfflineModeManager.IsOffline() || (forceVersion == string.Empty && (_keyValueReadResult == null || _keyValueReadResult.value == null || (_keyValueReadResult.value + "").IsNullOrEmpty())))
					{
						onSuccess();
						return;
					}

					string newversion = _keyValueReadResult.value + "";

					if (forceVersion != string.Empty)
						newversion = forceVersion;

					if (newversion.IsNullOrEmpty())
					{
						onSuccess();
						return;
					}

					if (gameVersionParameters == null || gameVersionParameters.bundleVersion.IsNullOrEmpty() || gameVersionParameters.bundleIdentifier.IsNullOrEmpty() || gameVersionParameters.bundleVersion == newversion)
					{
						onSuccess();
					}
					else
					{
						// Going by the code, currentVersionSplit holds the stored minimum and
						// serverVersionSplit the local bundle version; every part must be an
						// integer for int.Parse.
						var currentVersionSplit = newversion.Split(new char[] { '.' });
						var serverVersionSplit = gameVersionParameters.bundleVersion.Split(new char[] { '.' });
						// Walks the minimum's parts, with a missing local part counting as 0.
						// Examples: minimum 1.4.0 against local 1.3.9 prompts at part 1 (4 > 3);
						// minimum 1.9 against local 1.10 breaks at part 1 (10 > 9) and succeeds;
						// minimum 1.2.1 against local 1.2 prompts at part 2 (1 > 0).
						for (int i = 0; i < currentVersionSplit.Length; i++)
						{
							int v1 = int.Parse(currentVersionSplit[i]);
							int v2 = i < serverVersionSplit.Length ? int.Parse(serverVersionSplit[i]) : 0;
							if (v1 > v2)
							{
								if (onNewVersionFound != null)
									onNewVersionFound();

								EventDelegate openVersionUpdateEvent = new EventDelegate(OpenAppStore);
								var popupVersionChecking = PopUpTools.CreateActionBox(LocalizationManager.Get(localizationKeys.VersionCheckingPopupTitle), LocalizationManager.Get(localizationKeys.VersionCheckingPopupMessage), new List<EventDelegate>() { openVersionUpdateEvent }, localizationKeys.Install, null);
								PopUpTools.SetCornerTexture(popupVersionChecking);
								return;
							}
							else 
								if (v2 > v1)
								break;
						}
						// Reached when every part matches or the local version is ahead at the
						// first part that differs.
						onSuccess();
					}
				},
				delegate(string _errorMessage)
				{
					// A missing minimum-version key is read as no requirement; any other read
					// error goes to onError.
					if (_errorMessage == "KeyNotFound")
					{
						onSuccess();
					}
					else
					{
						onError(_errorMessage);
					}
				});
			}

			/// <summary>
			/// Installs the app by bundle identifier through AppDetector, using the install URL it
			/// computes; it is the action behind the version popup's install button.
			/// </summary>
			public void OpenAppStore()
			{
				string installURL = string.Empty;
				installURL = AppDetector.GetInstallURL(gameVersionParameters.bundleIdentifier);
				AppDetector.Install(gameVersionParameters.bundleIdentifier, installURL);
			}
			#endregion Version

			/// <summary>
			/// Fills the user account from cache.
			/// </summary>
			/// <param name="_loginResult">_login result.</param>
			/// <param name="_isFacebook">If set to <c>true</c> _is facebook.</param>
			private void OnResultAllLogin(ClanOfTheCloud.CloudBuilder_Objects.OutlineJson _loginResult, bool _isFacebook, SuccessLoginDelegate onSuccess)
			{
				// Push notifications for the private domain are set up only in DjinnHouse mode,
				// before the account is rebuilt.
				if(OfflineModeManager.IsDjinnHouse())
                {
					Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.SetupPush("private");
				}

				// A new Account discards everything held for a previous user before the outline is
				// applied; the Facebook flag is the first field set.
				userAccount = new Account();
				userAccount.loggedInWithFacebook = _isFacebook;
				// Order: fill the account, then check regeneration, then report. Both failure
				// branches show a masked error and still call onSuccess, so the login itself
				// counts as done; only the fully successful path executes OnLoginComplete.
				FillUserAccount(_loginResult, delegate()
				{
					CheckEnerdjinnsRegen(delegate()
					{
						if(onSuccess != null)
							onSuccess(_loginResult.gamer_id, _loginResult.gamer_secret, _loginResult.profile.email, _loginResult.profile.firstName, _loginResult.profile.lastName);
						if (OnLoginComplete != null)
						{
							EventDelegate.Execute(OnLoginComplete);
						}
					},
					delegate(string _errorMessage)
					{
						ErrorHandler.AddErrorData("errmsg", _errorMessage);
						ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.RegenEnerdjinnsFailTitle), _errorMessage);
						if(onSuccess != null)
							onSuccess(_loginResult.gamer_id, _loginResult.gamer_secret, _loginResult.profile.email, _loginResult.profile.firstName, _loginResult.profile.lastName);
					});
				},
				delegate(string _errorMessage)
				{
					ErrorHandler.AddErrorData("errmsg", _errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetContestTitle), _errorMessage);
					if(onSuccess != null)
						onSuccess(_loginResult.gamer_id, _loginResult.gamer_secret, _loginResult.profile.email, _loginResult.profile.firstName, _loginResult.profile.lastName);
				});
			}
			#endregion Autologin


			#region Logout        
			/// <summary>
			/// Logout this user
			/// </summary>
			/// <param name="onSuccess">ActionDelegate called on success</param>
			/// <param name="onError">ActionDelegate called on failure</param>
			public void Logout(SuccessDelegate onSuccess, ErrorDelegate onError, bool _logoutPopup = true)
			{
				// The loading box is requested with a 0.5 s delay and its handle kept so both the
				// success and the error path can cancel or close it.
				PopUpToolsManager.CreateBoxCall popupCall = _logoutPopup ? Singleton<PopUpToolsManager>.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(localizationKeys.LogoutPending), 0.5f) : null;
				ClanOfTheCloud.CloudBuilder_User.Logout(delegate(ClanOfTheCloud.CloudBuilder_UserObjects.LogoutResult _logoutResult)
				{
					if (_logoutPopup)
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
					// Session flags are reset only after the server confirms; userAccount and the
					// stored autologin credentials are left untouched.
					isAnonymous = false;
                    isTutoRunning = false;
					// Clearing the stamp flag lets UpdateCarteFidelite stamp the card again for
					// the next account in this run.
					carteFideliteDejaTamponne = false;
					hasJustLogout = true;
					bAlreadySeeAnonymousChooseDream = false;
					// Logout listeners run before the caller's onSuccess.
					if (OnLogoutComplete != null)
					{
						EventDelegate.Execute(OnLogoutComplete);
					}
						if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					if (_logoutPopup)
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
					onError(_errorMessage);
				});
			}
			#endregion Logout

			#region UserExist
			/// <summary>
			/// Check if user exists via it's email and basic log-in ---> inscription
			/// </summary>
			/// <param name="_email">_email as string</param>
			/// <param name="onSuccess">ActionDelegate called on success</param>
			/// <param name="onError">ActionDelegate called on failure</param>
			public void CheckUserEmailExists(string _email, SuccessBoolDelegate onSuccess, ErrorDelegate onError)
			{
				// Any success response means the email is registered and yields true.
				ClanOfTheCloud.CloudBuilder_User.UserExist(_email, ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.email.ToString(),
														   delegate(ClanOfTheCloud.CloudBuilder_UserObjects.UserExistResult _userExistResult)
														   {
															   if (onSuccess != null)
																   onSuccess(true);
														   },
														   delegate(string _errorMessage)
														   {
															   // The specific BadGamerID error means no such user
															   // and yields false; every other error goes to
															   // onError.
															   if (_errorMessage == "BadGamerID")
															   {
																   if (onSuccess != null)
																	   onSuccess(false);
															   }
															   else
															   {
																   onError(_errorMessage);
															   }
														   });
			}
			#endregion UserExist

			#region GetUserAccount
			/// <summary>
			/// Get and fill user account with different keys that managed the game
			/// </summary>
			/// <param name="onSuccess">ActionDelegate called on success</param>
			/// <param name="onError">ActionDelegate called on failure</param> 
			public void GetUserAccount(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				// Refreshes the account by running the ContestOutline batch in the game domain
				// after a contest check, fills userAccount from the returned outline and then
				// rechecks enerdjinn regeneration; a null or wrongly typed batch result reports
				// the localized ServerScriptError.
				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestOutline.ToDictionary(AccountManager.ContestName, "com.ralverex.ralverex.YOUR_DOMAIN_ID");
					ClanOfTheCloud.CloudBuilder_User.Batch("com.ralverex.ralverex.YOUR_DOMAIN_ID", "ContestOutline", JsonMapper.ToJson(_batchReward),
						delegate(object _batchResult) {
							if (_batchResult != null)
							{
								ClanOfTheCloud.CloudBuilder_UserObjects.OutlineResult outlineResult = _batchResult as ClanOfTheCloud.CloudBuilder_UserObjects.OutlineResult;
								if (outlineResult != null)
								{
									FillUserAccount(outlineResult.outline,
										delegate()
										{
											CheckEnerdjinnsRegen(onSuccess, onError);
										},
										delegate(string _errorMessage)
										{
											onError(_errorMessage);
										});
								}
								else
								{
									onError(LocalizationManager.Get(localizationKeys.ServerScriptError));
								}
							}
							else
							{
								onError(LocalizationManager.Get(localizationKeys.ServerScriptError));
							}
						},
						delegate(string _errorMessage) {
							onError(_errorMessage);
						});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion GetUserAccount

			#region FillUserAccount
			/// <summary>
			/// Copies a server outline into userAccount. Server-time fields are copied at once and
			/// the rest after a contest check, then userAccountLoaded is set, OnAccountLoaded fires
			/// and onSuccess runs.
			/// </summary>
			public void FillUserAccount(ClanOfTheCloud.CloudBuilder_Objects.OutlineJson _outlineJson, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				// A null outline or anonymous mode marks the account loaded without touching it
				// and still fires OnAccountLoaded.
				if (_outlineJson == null || OfflineModeManager.IsAnonymous())
				{
					userAccountLoaded = true;
					if (OnAccountLoaded != null)
					{
						OnAccountLoaded();
					}
					if (onSuccess != null)
						onSuccess();
					return;
				}

				// Time offsets are stored before the asynchronous contest check, so they are in
				// place even if that check fails.
				userAccount.deltaTimeWithServer = _outlineJson.deltaTimeWithServer;
				userAccount.serverTime = _outlineJson.servertime;

				CheckCurrentContest(delegate()
				{
					// Empty gamer id or register time in the outline keeps the values already
					// held.
					if (!string.IsNullOrEmpty(_outlineJson.gamer_id))
					{
						userAccount.gamerID = _outlineJson.gamer_id;
					}

					if (!string.IsNullOrEmpty(_outlineJson.registerTime))
					{
						userAccount.registerTime = _outlineJson.registerTime;
					}

					if (_outlineJson.links != null)
					{
						userAccount.linkedFacebookAccount = _outlineJson.links.facebook;
					}

					if (_outlineJson.profile != null)
					{
						// The server's profile language is replaced by the device language code
						// whenever they differ, and the new code is pushed with SetCotcProfile
						// without waiting for its result.
						userAccount.cotcLang = _outlineJson.profile.lang;
						if (userAccount.cotcLang != LocalizationManager.GetLanguageCode(Application.systemLanguage))
						{
							userAccount.cotcLang = LocalizationManager.GetLanguageCode(Application.systemLanguage);
							SetCotcProfile(userAccount.cotcLang);
						}
					}

					ClanOfTheCloud.CloudBuilder_Objects.DomainJson globalDomain = null;
					ClanOfTheCloud.CloudBuilder_Objects.DomainJson privateDomain = null;

					// Domains are matched by name and any other name is ignored; if the outline
					// lists one name twice, the later entry wins.
					foreach (ClanOfTheCloud.CloudBuilder_Objects.DomainJson ClanOfTheCloud_domain in _outlineJson.domains)
					{
						if (ClanOfTheCloud_domain.domain == "com.ralverex.ralverex.YOUR_DOMAIN_ID")
						{
							globalDomain = ClanOfTheCloud_domain;
						}
						else if (ClanOfTheCloud_domain.domain == "private")
						{
							privateDomain = ClanOfTheCloud_domain;
						}
					}

					if (globalDomain != null)
					{
						if (globalDomain.balance != null)
						{
							FillUserAccountBalanceGlobal(globalDomain.balance);
						}

						if (globalDomain.fs != null)
						{
							FillUserAccountKeyValuesGlobal(globalDomain.fs);
						}

						if (globalDomain.properties != null
							&& globalDomain.properties.profile != null)
						{
							// The profile property arrives as a JSON string and is deserialized
							// into ProfileProperty; without it hasProfile is set to false.
							FillUserAccountProfile(JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.ProfileProperty>(globalDomain.properties.profile));
						}
						else
						{
							userAccount.hasProfile = false;
						}

						if(globalDomain.relations != null)
						{
							FillUserAccountRelations(globalDomain.relations);
						}
					}

					// The private domain carries tokens, enerdjinns, per-game key values and the
					// leaderboard best score.
					if (privateDomain != null)
					{
						if (privateDomain.balance != null)
						{
							FillUserAccountBalancePrivate(privateDomain.balance);
						}

						if (privateDomain.fs != null)
						{
							FillUserAccountKeyValuesPrivate(privateDomain.fs);
						}

						if (privateDomain.lb != null)
						{
							if (privateDomain.lb.LB != null)
							{
								userAccount.bestScore = privateDomain.lb.LB.score;
							}
						}
						// Clamps the best score to at least 0, e.g. -1 becomes 0; it runs even
						// when no leaderboard entry was read.
						userAccount.bestScore = (long)Mathf.Max(0f, (long)userAccount.bestScore);
					}

					userAccountLoaded = true;
					if (OnAccountLoaded != null)
					{
						OnAccountLoaded();
					}

					if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Only the crystal balance (JC) is taken from the game domain.
			/// </summary>
			private void FillUserAccountBalanceGlobal(ClanOfTheCloud.CloudBuilder_Objects.BalanceJson _balanceJson)
			{
				userAccount.dorrolixCrystals = _balanceJson.JC;
			}

			/// <summary>
			/// Booster tokens, enerdjinns and bonus enerdjinns come from the private domain;
			/// Transaction also passes its result here after a private-side change.
			/// </summary>
			private void FillUserAccountBalancePrivate(ClanOfTheCloud.CloudBuilder_Objects.BalanceJson _balanceJson)
			{
				userAccount.boosterTokens = _balanceJson.BT;
				userAccount.enerdjinns = _balanceJson.EN;
				userAccount.enerdjinnsBonus = _balanceJson.EB;
			}

			/// <summary>
			/// Reads shared key values: the chosen dream id, with empty text meaning 0, the first
			/// chosen dream and the last contest known; newsChecked is parsed only when a
			/// NewsManager exists.
			/// </summary>
			private void FillUserAccountKeyValuesGlobal(ClanOfTheCloud.CloudBuilder_Objects.KeyValueReadJson _keyValueReadJson)
			{
				if (!string.IsNullOrEmpty(_keyValueReadJson.chosenDream))
				{
					userAccount.chosenDream = int.Parse(_keyValueReadJson.chosenDream);
				}
				else
				{
					userAccount.chosenDream = 0;
				}
				userAccount.firstChosenDream = _keyValueReadJson.firstChosenDream;
				userAccount.lastContestKnown = _keyValueReadJson.lastContestKnown;
				if (Singleton<NewsManager>.Instance != null && !string.IsNullOrEmpty(_keyValueReadJson.newsChecked))
				{
					// Malformed newsChecked JSON is ignored and the news list keeps its previous
					// content.
					try
					{
						Singleton<NewsManager>.Instance.newsCheckedList = JsonMapper.ToObject<System.Collections.Generic.Dictionary<string, string>>(_keyValueReadJson.newsChecked);
					}
					catch (System.Exception)
					{
					}
				}
			}

			/// <summary>
			/// Copies the private key values; numeric counters arrive as text, empty text means 0
			/// and any other text must parse as an int.
			/// </summary>
			private void FillUserAccountKeyValuesPrivate(ClanOfTheCloud.CloudBuilder_Objects.KeyValueReadJson _keyValueReadJson)
			{
				userAccount.carteFidelite = _keyValueReadJson.carteFidelite;

				userAccount.lastEnerdjinnsUpdate = _keyValueReadJson.lastEnerdjinnsUpdate;

				userAccount.lastWheelPlayed = _keyValueReadJson.lastWheelPlayed;

				userAccount.tutorialDone = _keyValueReadJson.tutorialDone;

				userAccount.playerCrystalMultiplier = _keyValueReadJson.playerCrystalMultiplier;

				if (!string.IsNullOrEmpty(_keyValueReadJson.gamesPlayedToShowBoosters))
				{
					userAccount.gamesPlayedToShowBoosters = int.Parse(_keyValueReadJson.gamesPlayedToShowBoosters);
				}
				else
				{
					userAccount.gamesPlayedToShowBoosters = 0;
				}

				if(!string.IsNullOrEmpty(_keyValueReadJson.gameXP))
				{
					userAccount.gameXP = int.Parse(_keyValueReadJson.gameXP);
				}
				else
				{
					userAccount.gameXP = 0;
				}
			}

			/// <summary>
			/// Maps the short profile field codes onto the account fields and marks the account as
			/// having a profile.
			/// </summary>
			private void FillUserAccountProfile(ClanOfTheCloud.CloudBuilder_Models.ProfileProperty _profileproperty)
			{
				userAccount.hasProfile = true;
				userAccount.registerBy = _profileproperty.RB;
				userAccount.email = _profileproperty.UE;
				userAccount.pseudo = _profileproperty.PS;
				userAccount.firstName = _profileproperty.FN;
				userAccount.lastName = _profileproperty.LN;
				userAccount.birthDate = _profileproperty.BD;
				userAccount.lang = _profileproperty.LA;
				userAccount.avatar = _profileproperty.AV;
			}

			/// <summary>
			/// Copies the godfather relations read from the game domain.
			/// </summary>
			private void FillUserAccountRelations(ClanOfTheCloud.CloudBuilder_Objects.RelationsJson _relationsJson)
			{
				userAccount.godchildren = _relationsJson.godchildren;
				userAccount.godfather = _relationsJson.godfather;
				userAccount.godfatherCode = _relationsJson.godfatherCode;
			}

			#endregion FillUserAccount

			#region CrossLogin
			/// <summary>
			/// Unity pause callback. On resume, a logged-in online player gets a full account
			/// refresh through OnClickNoChangeAccount.
			/// </summary>
			public void OnApplicationPause(bool pause)
			{
				if (!pause)
				{
					if (IsLoggedIn && !OfflineModeManager.IsOffline())
					{
						OnClickNoChangeAccount();
					}
				}

				// Outside DjinnHouse mode, pausing schedules the enerdjinn-regen local
				// notification and resuming cancels it.
				if (!OfflineModeManager.IsDjinnHouse() && Singleton<LocalNotificationsManager>.Instance != null)
				{
					if (pause)
					{
						Singleton<LocalNotificationsManager>.Instance.ScheduleEnerdjinnsRegenNotification();
					}
					else
					{
						Singleton<LocalNotificationsManager>.Instance.CancelEnerdjinnsRegenNotification();
					}
				}
			}

			/// <summary>
			/// Parses a JSON array of login entries; the first entry whose gamer_id differs from
			/// the current one opens a yes/no popup offering to switch to that account.
			/// </summary>
			private void OnResultGetCrossLogin(string _result)
			{
				try
				{
					Dictionary<string, string>[] result = JsonMapper.ToObject<Dictionary<string, string>[]>(_result);
					bool popup = false;
					foreach(var login in result)
					{

						if(login["gamer_id"] != Singleton<AccountManager>.Instance.userAccount.gamerID)
						{
							string description = "(EN TEST) " + '\n' + "Vous vous etes connecté avec un autre compte sur un autre jeu Ralverex. Changer de compte ?";
							var okEvent = new List<EventDelegate>();
							// Each lambda captures the entry that triggered the popup, so the
							// buttons act on that account's id and secret.
							okEvent.Add(new EventDelegate(() => { OnClickYesChangeAccount(login["gamer_id"], login["secret"]); }));
							var okButtonsEvent = okEvent;

							var koEvent = new List<EventDelegate>();
							koEvent.Add(new EventDelegate(() => { OnClickNoChangeAccount(login["gamer_id"]); }));

							PopUpTools.CreateYesNoBox(description, okButtonsEvent, koEvent);
							popup = true;
							// Only one popup is shown even when several entries differ.
							break;
						}
					}

					// With no differing entry, or when parsing or a missing key throws, the
					// current account is simply refreshed.
					if(!popup)
					{
						OnClickNoChangeAccount();
					}
				}
				catch(Exception)
				{
					OnClickNoChangeAccount();
				}
			}

			/// <summary>
			/// Logs out first and, only on success, stores the other account's id and secret as
			/// autologin credentials before asking LoginFormManager to auto-login; a logout failure
			/// changes nothing.
			/// </summary>
			private void OnClickYesChangeAccount(string gamerID, string gamerSecret)
			{
				Logout(
					delegate()
					{
						ObscuredPrefs.SetString(Singleton<AccountManager>.Instance.playerPrefsAutologinId, gamerID);
						ObscuredPrefs.SetString(Singleton<AccountManager>.Instance.playerPrefsAutologinSecret, gamerSecret);
						Singleton<LoginFormManager>.Instance.TryAutoLogin();
					},
					delegate(string _errorMessage)
					{
					}
				);
			}

			/// <summary>
			/// Does nothing offline. Otherwise refreshes the current account through
			/// GetUserAccount, fires OnApplicationFocusAfterGetUserAccount on success and only
			/// records and sends the error data on failure.
			/// </summary>
			public void OnClickNoChangeAccount(string logOutGamerID = "")
			{
				if(OfflineModeManager.IsOffline())
                {
					return;
                }

				GetUserAccount(
					delegate()
					{
						if (OnApplicationFocusAfterGetUserAccount != null)
						{
							EventDelegate.Execute(OnApplicationFocusAfterGetUserAccount);
						}
					},
					delegate(string _errorMessage)
					{
						ErrorHandler.AddErrorData("errmsg", _errorMessage);
						ErrorHandler.SendCurrentErrorData();
					}
				);
			}

			/// <summary>
			/// Routes focus changes through the pause handler so both Unity callbacks share one
			/// code path.
			/// </summary>
			private void OnApplicationFocus(bool focusStatus)
			{
				OnApplicationPause(!focusStatus); // focus == TRUE  ->  pause == FALSE
			}
			#endregion CrossLogin

			#region GodfatherCode
			/// <summary>
			/// Fetches this player's godfather code for the game domain into userAccount. Errors
			/// show a masked message and onSuccess is not called.
			/// </summary>
			public void GetAndFillGodfatherCode(SuccessDelegate onSuccess)
			{
				ClanOfTheCloud.CloudBuilder_User.GetGodfatherCode("com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetGodfatherCodeResult _getGodfatherCodeResult)
				{
					userAccount.godfatherCode = _getGodfatherCodeResult.godfathercode;
					if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					ErrorHandler.AddErrorData("errmsg", _errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetGodfatherCodeTitle), _errorMessage);
				});
			}

			/// <summary>
			/// Fetches the godfather's profile property into userAccount, with the same error
			/// handling as GetAndFillGodfatherCode.
			/// </summary>
			public void GetAndFillGodfatherProfileProperty(SuccessDelegate onSuccess)
			{
				ClanOfTheCloud.CloudBuilder_User.GetGodfather("com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetGodfatherResult _getGodfatherResult)
				{
					userAccount.godfatherProfileProperty = _getGodfatherResult.godfather.profileProperty;
					if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					ErrorHandler.AddErrorData("errmsg", _errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetGodfatherOutlineTitle), _errorMessage);
				});
			}
			#endregion GodfatherCode

			#region ProfileProperty
			/// <summary>
			/// Read-modify-write of the whole profile property: reads it, turns it into a
			/// dictionary, replaces one field and writes the JSON back. userAccount is not updated
			/// here.
			/// </summary>
			public void UpdateProfilePropertyField(string _fieldName, string _fieldValue, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.GetProperty(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.profile, "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetPropertyResult _getPropertyResult)
				{
					ClanOfTheCloud.CloudBuilder_Models.ProfileProperty profile = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.ProfileProperty>(_getPropertyResult.properties.profile);
					Dictionary<string, object> profileModel = profile.ToDictionary();
					// Only field names already produced by ProfileProperty.ToDictionary are
					// accepted; any other name fails with UnknownProfileField and nothing is
					// written.
					if (profileModel.ContainsKey(_fieldName))
					{
						profileModel[_fieldName] = _fieldValue;
						Dictionary<string, object> batchParams = new Dictionary<string, object>();
						batchParams["key"] = Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.profile;
						batchParams["value"] = JsonMapper.ToJson(profileModel);
						ClanOfTheCloud.CloudBuilder_User.SetProperty(JsonMapper.ToJson(batchParams), "com.ralverex.ralverex.YOUR_DOMAIN_ID",
						delegate(ClanOfTheCloud.CloudBuilder_UserObjects.SetPropertyResult _setPropertyResult)
						{
							// done == 1 is the success flag the write returns; any other value
							// becomes a localized set-property error.
							if (_setPropertyResult.done == 1)
							{
								if (onSuccess != null)
									onSuccess();
							}
							else
							{
								onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserSetPropertyError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
							}
						},
						delegate(string _errorMessage)
						{
							onError(_errorMessage);
						});
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(localizationKeys.CantUpdateProfileTitle), LocalizationManager.Get(localizationKeys.UnknownProfileField)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Profile

			#region UserSecurity
			/// <summary>
			/// Asks the server to mail a password reset to _userEmail, with localized title and
			/// body and the contact address as sender; done == 1 means success.
			/// </summary>
			public void SendMailPassword(string _userEmail, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				Dictionary<string, object> batchParams = new Dictionary<string, object>();
				batchParams["email"] = _userEmail;
				batchParams["from"] = ralverexContactEmail;
				batchParams["title"] = LocalizationManager.Get(localizationKeys.PasswordMailTitle);
				batchParams["body"] = LocalizationManager.Get(localizationKeys.PasswordMailBody);
				ClanOfTheCloud.CloudBuilder_User.MailPassword(JsonMapper.ToJson(batchParams),
															  delegate(ClanOfTheCloud.CloudBuilder_UserObjects.MailPasswordResult _mailPasswordResult)
															  {
																  if (_mailPasswordResult.done == 1)
																  {
																	  if (onSuccess != null)
																		  onSuccess();
																  }
																  else
																  {
																	  onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserMailPasswordError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
																  }
															  },
															  delegate(string _errorMessage)
															  {
																  onError(_errorMessage);
															  });
			}

			/// <summary>
			/// Changes the login email on the server; userAccount.email is left unchanged here.
			/// </summary>
			public void SetNewEmail(string _newEmail, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.ChangeEmail(_newEmail,
															 delegate(ClanOfTheCloud.CloudBuilder_UserObjects.ChangeEmailResult _changeEmailResult)
															 {
																 if (_changeEmailResult.done == 1)
																 {
																	 if (onSuccess != null)
																		 onSuccess();
																 }
																 else
																 {
																	 onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserChangeEmailError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
																 }
															 },
															 delegate(string _errorMessage)
															 {
																 onError(_errorMessage);
															 });
			}

			/// <summary>
			/// Changes the password, with the same done-flag handling as the other account calls.
			/// </summary>
			public void SetNewPassword(string _newPassword, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.ChangePassword(_newPassword,
																delegate(ClanOfTheCloud.CloudBuilder_UserObjects.ChangePasswordResult _changePasswordResult)
																{
																	if (_changePasswordResult.done == 1)
																	{
																		if (onSuccess != null)
																			onSuccess();
																	}
																	else
																	{
																		onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserChangePasswordError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
																	}
																},
																delegate(string _errorMessage)
																{
																	onError(_errorMessage);
																});
			}
			#endregion UserSecurity

			#region SetBase
			/// <summary>
			/// Grants the configured starting booster tokens: reads the baseBalance key and, if its
			/// BT is positive, runs a private-only BB transaction of that amount and returns it,
			/// e.g. BT 5 sends private field BT = 5 and calls onSuccess(5). A zero or negative BT
			/// returns 0 without a transaction.
			/// </summary>
			public void SetBaseBalanceFirstBoosterShopEnabled(SuccessIntDelegate onSuccess, ErrorDelegate onError)
			{
				CheckCurrentContest(delegate()
				{
					ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.baseBalance,
					delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
					{
						ClanOfTheCloud.CloudBuilder_Models.BaseBalanceKey baseBalance = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.BaseBalanceKey>((string)_keyValueReadResult.value);
						if (baseBalance.BT > 0)
						{
							Dictionary<string, object> transactionFields = new Dictionary<string, object>();
							transactionFields[AccountManager.ContestBoosterTokensName] = (int)baseBalance.BT;

							Dictionary<string, object> transactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.BB.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, (int)transactionFields[AccountManager.ContestBoosterTokensName], 0, 0, 0);

							Transaction(
							null,
							null,
							null,
							transactionFields,
							transactionDescription,
							delegate()
							{
								onSuccess((int)transactionFields[AccountManager.ContestBoosterTokensName]);
							},
							delegate(string _errorMessage)
							{
								onError(_errorMessage);
							});
						}
						else
						{
							onSuccess(0);
						}
					},
					delegate(string _errorMessage)
					{
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Same pattern for starting crystals: a positive JC becomes a game-domain transaction
			/// on the contest crystal field, e.g. a contest named S1 uses field JCS1; the values
			/// fill the global slot of Transaction.
			/// </summary>
			public void SetBaseBalanceFirstChosenDream(SuccessIntDelegate onSuccess, ErrorDelegate onError)
			{
				CheckCurrentContest(delegate()
				{
					ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.baseBalance,
					delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
					{
						ClanOfTheCloud.CloudBuilder_Models.BaseBalanceKey baseBalance = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.BaseBalanceKey>((string)_keyValueReadResult.value);
						if (baseBalance.JC > 0)
						{
							Dictionary<string, object> transactionFields = new Dictionary<string, object>();
							transactionFields[AccountManager.ContestDorrolixCrystalsName] = (int)baseBalance.JC;

							Dictionary<string, object> privateTransactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.BB.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, 0, 0, 0, (int)transactionFields[AccountManager.ContestDorrolixCrystalsName]);

							Transaction(
							"com.ralverex.ralverex.YOUR_DOMAIN_ID",
							transactionFields,
							privateTransactionDescription,
							null,
							null,
							delegate()
							{
								onSuccess((int)transactionFields[AccountManager.ContestDorrolixCrystalsName]);
							},
							delegate(string _errorMessage)
							{
								onError(_errorMessage);
							});
						}
						else
						{
							onSuccess(0);
						}
					},
					delegate(string _errorMessage)
					{
					onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Registers a godfather code with maturity 0, a reward batch built from the
			/// godfatherRewards key and a GR description, plus a notification for the godfather.
			/// After success the godfather's gamer id is fetched into userAccount; a failure of
			/// that fetch still reports success.
			/// </summary>
			public void SetGodfatherRegistering(string _godfatherCode, string _domain, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> GRdescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GR.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, 0, 0, 0, 0);

					Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.SetGodfatherOverrideReward.ToDictionary(AccountManager.ContestName,
					                                                                                                                           "com.ralverex.ralverex.YOUR_DOMAIN_ID",
					                                                                                                                           Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.godfatherRewards,
					                                                                                                                           "com.ralverex.ralverex.YOUR_DOMAIN_ID",
					                                                                                                                           GRdescription);

					// The notification text map has only an en entry, filled from the current
					// localization.
					Dictionary<string, object> osn = new Dictionary<string, object>();
					osn["en"] = LocalizationManager.Get(localizationKeys.NotificationNewGodchild);

					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["maturity"] = 0;
					batchParams["domain"] = _domain;
					batchParams["reward"] = _batchReward;
					batchParams["osn"] = osn;

					ClanOfTheCloud.CloudBuilder_User.SetGodfather(_godfatherCode, JsonMapper.ToJson(batchParams), delegate(ClanOfTheCloud.CloudBuilder_UserObjects.SetGodfatherResult _setGodfatherResult)
					                                              {
						if (_setGodfatherResult.done == 1)
						{
							ClanOfTheCloud.CloudBuilder_User.GetGodfather("com.ralverex.ralverex.YOUR_DOMAIN_ID", delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetGodfatherResult _getGodfatherResult)
							                                              {
								userAccount.godfather = _getGodfatherResult.godfather.gamer_id;
								if (onSuccess != null)
									onSuccess();
							}, delegate(string _errorMessage)
							                                              {
								if (onSuccess != null)
									onSuccess();
							});
						}
						else
						{
							onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserSetGodfatherError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
						}
					}, delegate(string _errorMessage)
					                                              {
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Writes a complete profile property at registration, with register-by set to app and
			/// an empty avatar.
			/// </summary>
			public void SetProfilePropertyRegistering(string _email, string _pseudo, string _firstName, string _lastName, string _birthDate, string _lang, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_Models.ProfileProperty profileProperty = new ClanOfTheCloud.CloudBuilder_Models.ProfileProperty();

				profileProperty.RB = ClanOfTheCloud.CloudBuilderManager.eRegisterBy.app.ToString();
				profileProperty.UE = _email;
				profileProperty.PS = _pseudo;
				profileProperty.FN = _firstName;
				profileProperty.LN = _lastName;
				profileProperty.BD = _birthDate;
				profileProperty.LA = _lang;
				profileProperty.AV = string.Empty;

				Dictionary<string, object> batchParams = new Dictionary<string, object>();
				batchParams["key"] = Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.profile;
				batchParams["value"] = JsonMapper.ToJson(profileProperty.ToDictionary());
				ClanOfTheCloud.CloudBuilder_User.SetProperty(JsonMapper.ToJson(batchParams), "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.SetPropertyResult _setPropertyResult)
				{
					if (_setPropertyResult.done == 1)
					{
						// The local account is updated from the same object only after the server
						// confirms the write.
						FillUserAccountProfile(profileProperty);
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserSetPropertyError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Stores acquisition channel and media source as the campaign property in the game
			/// domain.
			/// </summary>
			public void SetCampaignPropertyRegistering(string _acquisitionChannel, string _mediaSource, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				var registration = ClanOfTheCloud.CloudBuilder_Models.CampaignProperty.ToDictionary(_acquisitionChannel, _mediaSource);


				Dictionary<string, object> batchParams = new Dictionary<string, object>();
				batchParams["key"] = Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.campaign;
				batchParams["value"] = JsonMapper.ToJson(registration);
				ClanOfTheCloud.CloudBuilder_User.SetProperty(JsonMapper.ToJson(batchParams), "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate (ClanOfTheCloud.CloudBuilder_UserObjects.SetPropertyResult _setPropertyResult)
				{
					if (_setPropertyResult.done == 1)
					{
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserSetPropertyError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate (string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			//### LANG ##
			public void SetCotcProfile(string _lang)
			{
                // Sends only the lang field to the CloudBuilder profile; both outcomes are
                // ignored, so callers get no confirmation.
                Dictionary<string, object> newProfile = new Dictionary<string, object>();
                newProfile["lang"] = _lang;
                ClanOfTheCloud.CloudBuilder_User.SetProfile(JsonMapper.ToJson(newProfile),
                    delegate (ClanOfTheCloud.CloudBuilder_UserObjects.SetProfileResult _setProfileResult)
                    {
                    },
                                                         delegate (string _errorMessage)
                                                         {
                                                         });
            }
			#endregion SetBase

			#region Contest
			/// <summary>
			/// Coalescing state for contest checks, like the server-ping fields;
			/// callbackContestsList keeps a contest list until login when a check ran while logged
			/// out.
			/// </summary>
			private bool checkCurrentContestPending = false;
			private ErrorDelegate OnCheckCurrentContestError;
			private SuccessDelegate OnCheckCurrentContestSuccess;
			public List<ClanOfTheCloud.CloudBuilder_Models.ContestKey> callbackContestsList;

			/// <summary>
			/// Makes sure currentContest is valid before the caller continues. Calls arriving while
			/// a check is pending are queued; otherwise a cached contest may be trusted or a full
			/// check starts.
			/// </summary>
			public void CheckCurrentContest(SuccessDelegate onSuccess, ErrorDelegate onError = null)
			{
				if (checkCurrentContestPending)
				{
					OnCheckCurrentContestError += onError;
					OnCheckCurrentContestSuccess += onSuccess;
				}
				else
				{
					// A known contest checked recently is trusted without a request: with 180 s, a
					// check at t lets a call at t+120 s succeed at once, while one at t+181 s
					// re-verifies.
					if (currentContest != null && DateTime.Compare(lastCheckCurrentContestPending.AddSeconds(secondsBetweenCheckCurrentContestPending), DateTime.UtcNow) > 0)
					{
						if (onSuccess != null)
							onSuccess();
						return;
					}
					CheckingCurrentContest(onSuccess, onError);
				}
			}

			/// <summary>
			/// Gets server time and refetches the contest list when no contest is known or the time
			/// lies outside its window; a time still inside succeeds directly.
			/// </summary>
			private void CheckingCurrentContest(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				checkCurrentContestPending = true;
				ServerTime(delegate(DateTime _serverTime)
				{
					if (currentContest == null)
					{
						GetCurrentContest(_serverTime, onSuccess, onError);
					}
					else if (DateTime.Compare(_serverTime, ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)currentContest.startDate)) < 0
						|| DateTime.Compare(_serverTime, ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)currentContest.endDate)) >= 0)
					{
						GetCurrentContest(_serverTime, onSuccess, onError);
					}
					else
					{
						// Start is inclusive and end exclusive, so a time equal to endDate
						// triggers a refetch; queued callers run before the initiating caller and
						// the check time is stamped.
						ExecuteCheckCurrentContestCallbacks(true);
						if (onSuccess != null)
							onSuccess();
					}
				},
				delegate(string _errorMessage)
				{
					FailedCheckCurrentContestPopUp(onSuccess, onError, _errorMessage);
				});
			}

			/// <summary>
			/// Picks the first contest in the list whose window contains the server time. No match,
			/// or a read error, leads to the retry popup.
			/// </summary>
			private void GetCurrentContest(DateTime _serverTime, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				// Clearing first makes the Contest*Name properties return UNK until a match is
				// found.
				currentContest = null;
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.contests,
				delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
				{
					List<ClanOfTheCloud.CloudBuilder_Models.ContestKey> contestsList = ClanOfTheCloud.CloudBuilder_Models.ContestKey.JsonStringToModelList((string)_keyValueReadResult.value);
					foreach (ClanOfTheCloud.CloudBuilder_Models.ContestKey contest in contestsList)
					{
						if (DateTime.Compare(_serverTime, ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)contest.startDate)) >= 0
							&& DateTime.Compare(_serverTime, ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime((string)contest.endDate)) < 0)
						{
							currentContest = contest;
							// Logged-in players get the last-contest bookkeeping now; otherwise
							// the list is kept and a one-shot OnLoginComplete handler runs it
							// after login.
							if (IsLoggedIn)
							{
								CheckLastContestKnown(contestsList);
							}
							else
							{
								callbackContestsList = contestsList;
								EventDelegate.Add(OnLoginComplete, CheckLastContestKnownWithEmptyList);
							}
							ExecuteCheckCurrentContestCallbacks(true);
							if (onSuccess != null)
								onSuccess();
							return;
						}
					}
					FailedCheckCurrentContestPopUp(onSuccess, onError, LocalizationManager.Get(localizationKeys.ContestNotFound));
				},
				delegate(string _errorMessage)
				{
					FailedCheckCurrentContestPopUp(onSuccess, onError, _errorMessage);
				});
			}

			/// <summary>
			/// Clears the pending flag and records the check time on both outcomes, then fires the
			/// matching queue, errors with a null message, and empties both.
			/// </summary>
			private void ExecuteCheckCurrentContestCallbacks(bool _success)
			{
				checkCurrentContestPending = false;
				lastCheckCurrentContestPending = DateTime.UtcNow;
				if (!_success && OnCheckCurrentContestError != null)
				{
					OnCheckCurrentContestError(null);
				}
				else if (_success && OnCheckCurrentContestSuccess != null)
				{
					OnCheckCurrentContestSuccess();
				}

				OnCheckCurrentContestError = null;
				OnCheckCurrentContestSuccess = null;
			}

			/// <summary>
			/// Shows a retry or sign-out popup and leaves queued callers waiting. Pending is
			/// cleared at once, so a new CheckCurrentContest call made while the popup is open
			/// starts its own check. Retry repeats the check with the same callbacks; sign-out
			/// fails the queued callers with null and then the initiating caller with the message.
			/// </summary>
			private void FailedCheckCurrentContestPopUp(SuccessDelegate onSuccess, ErrorDelegate onError, string _errorMessage)
			{
				checkCurrentContestPending = false;
				var checkContestRetry =
					new List<EventDelegate>() {
						new EventDelegate(() => {
							CheckingCurrentContest(onSuccess, onError);
						})
					};
				var checkContestSignOut =
					new List<EventDelegate>() {
						new EventDelegate(() => {
							ExecuteCheckCurrentContestCallbacks(false);
							if (onError != null)
								onError(_errorMessage);
						})
					};
				ErrorHandler.AddErrorData("contest", _errorMessage);
				ErrorHandler.DisplayMessageWithChoices(LocalizationManager.Get(localizationKeys.CantGetContestTitle).ToUpper(), LocalizationManager.Get(localizationKeys.CantGetContest), checkContestRetry, LocalizationManager.Get(localizationKeys.Retry), checkContestSignOut, LocalizationManager.Get(localizationKeys.SignOut));
			}

			/// <summary>
			/// One-shot login handler: processes the stored list, then removes itself from
			/// OnLoginComplete so it runs once.
			/// </summary>
			private void CheckLastContestKnownWithEmptyList()
			{
				CheckLastContestKnown(null);
				EventDelegate.Remove(OnLoginComplete, CheckLastContestKnownWithEmptyList);
			}

			/// <summary>
			/// Uses the stored list when none is passed and always clears the stored one. An empty
			/// lastContestKnown just records the current contest; a different name looks for the
			/// contest that ended exactly when the current one started and runs the reward batch if
			/// found, else just records the name. An equal name does nothing.
			/// </summary>
			private void CheckLastContestKnown(List<ClanOfTheCloud.CloudBuilder_Models.ContestKey> _contestsList = null)
			{
				if (_contestsList == null && callbackContestsList != null)
				{
					_contestsList = callbackContestsList;
				}
				callbackContestsList = null;

				if (string.IsNullOrEmpty(userAccount.lastContestKnown))
				{
					SetLastContestKnown();
				}
				else if ((string)userAccount.lastContestKnown != AccountManager.ContestName)
				{
					string previousContestName = FindPreviousContestName(_contestsList);
					if (!string.IsNullOrEmpty(previousContestName))
					{
						SetLastContestKnownWithReward(previousContestName);
					}
					else
					{
						SetLastContestKnown();
					}
				}
			}

			/// <summary>
			/// Returns the name of the contest whose endDate equals the current startDate, or an
			/// empty string when no list is given or none matches.
			/// </summary>
			private string FindPreviousContestName(List<ClanOfTheCloud.CloudBuilder_Models.ContestKey> _contestsList)
			{
				if (_contestsList == null)
				{
					return string.Empty;
				}

				foreach (ClanOfTheCloud.CloudBuilder_Models.ContestKey contest in _contestsList)
				{
					if (contest.endDate == currentContest.startDate)
					{
						return (string)contest.contestName;
					}
				}
				return string.Empty;
			}

			/// <summary>
			/// Writes the current contest name as last known in the game domain and mirrors it
			/// locally on done == 1; errors are ignored.
			/// </summary>
			private void SetLastContestKnown()
			{
				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.lastContestKnown, AccountManager.ContestName,
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						userAccount.lastContestKnown = AccountManager.ContestName;
					}
				},
				delegate(string _errorMessage)
				{
				});
			}

			/// <summary>
			/// Runs the ContestChangeReward batch with the previous and current contest names, the
			/// last-known key and the reward-ratio key; a result of the expected type is passed on
			/// as previous and reward crystal counts, and errors are ignored.
			/// </summary>
			private void SetLastContestKnownWithReward(string _previousContestName)
			{
				Dictionary<string, object> _batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestChangeReward.ToDictionary(_previousContestName,
				                                                                                                                     AccountManager.ContestName,
				                                                                                                                     "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				                                                                                                                     "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				                                                                                                                     Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.lastContestKnown,
				                                                                                                                     "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				                                                                                                                     Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.newContestRewardRatio);
				ClanOfTheCloud.CloudBuilder_User.Batch("com.ralverex.ralverex.YOUR_DOMAIN_ID", "ContestChangeReward", JsonMapper.ToJson(_batchReward),
				delegate(object _batchResult)
				{
					if (_batchResult != null)
					{
						ClanOfTheCloud.CloudBuilder_BatchObjects.ContestChangeRewardJson contestChangeReward = _batchResult as ClanOfTheCloud.CloudBuilder_BatchObjects.ContestChangeRewardJson;
						if (contestChangeReward != null)
						{
							UserWinsContestChangeReward((int)contestChangeReward.previousJC, (int)contestChangeReward.rewardJC);
						}
					}
				},
				delegate(string _errorMessage)
				{
				});
			}

			/// <summary>
			/// A positive reward is credited as a CCR crystal transaction in the game domain; a
			/// zero reward shows nothing.
			/// </summary>
			private void UserWinsContestChangeReward(int _previousJC, int _rewardJC)
			{
				if (_rewardJC > 0)
				{
					Dictionary<string, object> transactionFields = new Dictionary<string, object>();
					transactionFields[AccountManager.ContestDorrolixCrystalsName] = _rewardJC;

					Dictionary<string, object> transactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.CCR.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, 0, 0, 0, (int)transactionFields[AccountManager.ContestDorrolixCrystalsName]);

					Transaction(
					"com.ralverex.ralverex.YOUR_DOMAIN_ID",
					transactionFields,
					transactionDescription,
					null,
					null,
					delegate()
					{
						previousJC = _previousJC;
						rewardJC = _rewardJC;
						UnifiedUIRootTools.AddChild(prefabEndOfContestPopup);
					},
					delegate(string _errorMessage)
					{
					});
				}
			}
			#endregion Contest

			#region ContestDefinition
			/// <summary>
			/// Current contest name, or UNK when no contest is known; used as the scope of every
			/// contest batch.
			/// </summary>
			public static string ContestName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}

			/// <summary>
			/// Fixed balance field names for booster tokens, enerdjinns and bonus enerdjinns;
			/// unlike crystals they do not depend on the contest.
			/// </summary>
			public static string ContestBoosterTokensName
			{
				get
				{
					return "BT";
				}
			}

			public static string ContestEnerdjinnsName
			{
				get
				{
					return "EN";
				}
			}

			public static string ContestEnerdjinnsBonusName
			{
				get
				{
					return "EB";
				}
			}

			/// <summary>
			/// Crystal balances are per contest: JC followed by the contest name, e.g. JCS1, or UNK
			/// without a contest.
			/// </summary>
			public static string ContestDorrolixCrystalsName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : "JC" + Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}

			/// <summary>
			/// These key names prepend a configured key to the contest name, so each contest gets
			/// its own entries.
			/// </summary>
			public static string ContestChosenDreamName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.chosenDream + Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}

			/// <summary>
			/// The leaderboard name equals the contest name, so each contest has its own board.
			/// </summary>
			public static string ContestLeaderboardName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}

			public static string ContestSocialDreamCountName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.socialDreamCount + Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}

			public static string ContestDreamsName
			{
				get
				{
					return Singleton<AccountManager>.Instance.currentContest == null ? "UNK" : Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.dreams + Singleton<AccountManager>.Instance.currentContest.contestName;
				}
			}
			#endregion ContestDefinition

			#region UserValues
			/// <summary>
			/// Display strings apply MakeThousandSeparations to the integer text.
			/// </summary>
			public string UserBoosterTokensString()
			{
				return userAccount.boosterTokens.ToString().MakeThousandSeparations();
			}

			/// <summary>
			/// Shows bonus enerdjinns only when positive, e.g. 2 and 3 give 2 + 3, while 2 and 0
			/// give 2.
			/// </summary>
			public string UserEnerdjinnsString()
			{
				if (userAccount.enerdjinnsBonus > 0)
				{
					return userAccount.enerdjinns.ToString().MakeThousandSeparations() + " + " + userAccount.enerdjinnsBonus.ToString().MakeThousandSeparations();
				}
				else
				{
					return userAccount.enerdjinns.ToString().MakeThousandSeparations();
				}
			}

			public string UserDorrolixCrystalsString()
			{
				return userAccount.dorrolixCrystals.ToString().MakeThousandSeparations();
			}

			/// <summary>
			/// Pseudo followed by the email in parentheses; used in the transaction log texts.
			/// </summary>
			public string UserNameString()
			{
				return userAccount.pseudo + " (" + userAccount.email + ")";
			}
			#endregion UserValues

			#region Transaction
			/// <summary>
			/// Transaction to global AND private domains
			/// </summary>
			/// <param name="_globalTransactionDomain">_global transaction domain.</param>
			/// <param name="_globalTransactionFields">_global transaction fields.</param>
			/// <param name="_globalTransactionDescription">_global transaction description.</param>
			/// <param name="_privateTransactionFields">_private transaction fields.</param>
			/// <param name="_privateTransactionDescription">_private transaction description.</param>
			/// <param name="onSuccess">On success.</param>
			/// <param name="onError">On error.</param>
			public void Transaction(string _globalTransactionDomain, Dictionary<string, object> _globalTransactionFields, Dictionary<string, object> _globalTransactionDescription, Dictionary<string, object> _privateTransactionFields, Dictionary<string, object> _privateTransactionDescription, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				// When the offline-mode check reports an error the method returns without
				// contacting the server.
				if (OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
				{
					return;
				}

				CheckCurrentContest(delegate()
				{
					// Readable descriptions list each amount and field joined by commas, e.g. 5
					// BT, -1 EN.
					string globalTransactionDescription = "AccountManager ::: (global) Transaction >> " + UserNameString() + " gets: ";
					string privateTransactionDescription = "AccountManager ::: (private) Transaction >> " + UserNameString() + " gets: ";
					bool isValidGlobalTransaction = false;
					bool isValidPrivateTransaction = false;
					bool isGlobalFirstElt = false;
					bool isPrivateFirstElt = false;

					// The global side counts only when domain, fields and description are all
					// given; the private side needs fields and description. Field values are cast
					// to int, so they must be boxed ints.
					if (_globalTransactionDomain != null
						&& _globalTransactionFields != null
						&& _globalTransactionDescription != null)
					{
						foreach (KeyValuePair<string, object> elt in _globalTransactionFields)
						{
							if (isGlobalFirstElt)
							{
								globalTransactionDescription += ", ";
							}
							globalTransactionDescription += elt.Value + " " + elt.Key;
							// A side is valid if any of its amounts is non-zero; a lone EN of 0 is
							// not.
							isValidGlobalTransaction |= ((int)elt.Value != 0);
							isGlobalFirstElt = true;
						}
					}
					if (_privateTransactionFields != null && _privateTransactionDescription != null)
					{
						foreach (KeyValuePair<string, object> elt in _privateTransactionFields)
						{
							if (isPrivateFirstElt)
							{
								privateTransactionDescription += ", ";
							}
							privateTransactionDescription += elt.Value + " " + elt.Key;
							isValidPrivateTransaction |= ((int)elt.Value != 0);
							isPrivateFirstElt = true;
						}
					}

					// With no non-zero amount on either side no request is sent and onSuccess runs
					// at once.
					if (isValidGlobalTransaction || isValidPrivateTransaction)
					{
						Dictionary<string, object> _batchReward;
						string batchName;
						// A GS description on either side selects ContestTransactionSocial, which
						// also receives the social dream count key; otherwise ContestTransaction
						// is used.
						if ((_globalTransactionDescription != null && (string)_globalTransactionDescription["TT"] == ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GS.ToString())
						    || (_privateTransactionDescription != null && (string)_privateTransactionDescription["TT"] == ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GS.ToString()))
						{
							_batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestTransactionSocial.ToDictionary(
							AccountManager.ContestName,
							_globalTransactionDomain,
							_globalTransactionFields,
							_globalTransactionDescription == null ? string.Empty : JsonMapper.ToJson(_globalTransactionDescription),
							_privateTransactionFields,
							_privateTransactionDescription == null ? string.Empty : JsonMapper.ToJson(_privateTransactionDescription),
							"com.ralverex.ralverex.YOUR_DOMAIN_ID",
							AccountManager.ContestSocialDreamCountName
							);
							batchName = "ContestTransactionSocial";
						}
						else
						{
							_batchReward = ClanOfTheCloud.CloudBuilder_BatchModels.ContestTransaction.ToDictionary(
							AccountManager.ContestName,
							_globalTransactionDomain,
							_globalTransactionFields,
							_globalTransactionDescription == null ? string.Empty : JsonMapper.ToJson(_globalTransactionDescription),
							_privateTransactionFields,
							_privateTransactionDescription == null ? string.Empty : JsonMapper.ToJson(_privateTransactionDescription)
							);
							batchName = "ContestTransaction";
						}
						ClanOfTheCloud.CloudBuilder_User.Batch("com.ralverex.ralverex.YOUR_DOMAIN_ID", batchName, JsonMapper.ToJson(_batchReward),
						                                       delegate(object _batchResult)
						                                       {
																	if (_batchResult != null)
						                                            {
						                                                // The result is treated as a balance object: the
						                                                // global side refreshes crystals and the private
						                                                // side tokens and enerdjinns, each only when that
						                                                // side carried amounts.
						                                                ClanOfTheCloud.CloudBuilder_UserObjects.TransactionResult transactionResult = _batchResult as ClanOfTheCloud.CloudBuilder_UserObjects.TransactionResult;
						                                                if (transactionResult != null)
						                                                {
						                                                    if (isValidGlobalTransaction)
						                                                    {
						                                                        FillUserAccountBalanceGlobal(transactionResult);
						                                                    }

						                                                    if (isValidPrivateTransaction)
						                                                    {
						                                                        FillUserAccountBalancePrivate(transactionResult);
						                                                    }

						                                                    // A non-zero change to the contest crystal field
						                                                    // also reposts the crystal leaderboard score.
						                                                    if (_globalTransactionFields != null && _globalTransactionFields.ContainsKey(AccountManager.ContestDorrolixCrystalsName) && (int)_globalTransactionFields[AccountManager.ContestDorrolixCrystalsName] != 0)
						                                                    {
						                                                        ScoreDorrolixCrystals();
						                                                    }

						                                                    if (onSuccess != null)
						                                                        onSuccess();
						                                                }
						                                                else
						                                                {
						                                                    // A missing or wrongly typed result shows a masked
						                                                    // server-script error and reports the same text to
						                                                    // onError.
						                                                    ErrorHandler.AddErrorData("errmsg", "_batchResult bad type");
						                                                    ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetContestTitle), LocalizationManager.Get(localizationKeys.ServerScriptError));
						                                                    onError(LocalizationManager.Get(localizationKeys.ServerScriptError));
						                                                }
						                                            }
						                                            else
						                                            {
						                                                ErrorHandler.AddErrorData("errmsg", "_batchResult is null");
						                                                ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetContestTitle), LocalizationManager.Get(localizationKeys.ServerScriptError));
						                                                onError(LocalizationManager.Get(localizationKeys.ServerScriptError));
						                                            }
						                                       },
						                                       delegate(string _errorMessage)
						                                       {
																    onError(_errorMessage);
						                                       });
					}
					else if (onSuccess != null)
					{
						onSuccess();
					}
				},
				delegate(string _errorMessage)
				{
					// A failed contest check is shown masked and forwarded to onError.
					ErrorHandler.AddErrorData("errmsg", _errorMessage);
					ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(localizationKeys.CantGetContestTitle), _errorMessage);
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Posts the current crystal balance as a score on the contest leaderboard, sorted high
			/// to low, in the game domain. The balance is captured before the contest check, and
			/// result and errors are ignored.
			/// </summary>
			public void ScoreDorrolixCrystals()
			{
				ObscuredLong dorrolixCrystals = (long)(int)userAccount.dorrolixCrystals;
				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> scoreInfo = ClanOfTheCloud.CloudBuilder_Models.ScoreInfo.ToDictionary("DorrolixCrystals", userAccount.email, dorrolixCrystals);

					ClanOfTheCloud.CloudBuilder_Game.Score((long)dorrolixCrystals,
					                                       AccountManager.ContestLeaderboardName,
					                                       ClanOfTheCloud.CloudBuilderManager.eScoreSortingMethod.hightolow.ToString(),
					                                       scoreInfo,
					                                       true,
					                                       "com.ralverex.ralverex.YOUR_DOMAIN_ID",
					                                       delegate(ClanOfTheCloud.CloudBuilder_GameObjects.ScoreResult scoreResult)
					                                       {
					                                       },
					                                       delegate(string _errorMessage)
					                                       {
					                                       });
				},
				delegate(string _errorMessage)
				{
				});
			}

            
			/// <summary>
			/// Coalescing state for enerdjinn regen checks: callers arriving while one runs are
			/// queued here.
			/// </summary>
			private bool pendingCheckEnerdjinnsRegen = false;
			private SuccessDelegate onCheckEnerdjinnsRegenComplete = null;
			private ErrorDelegate onCheckEnerdjinnsRegenError = null;

			/// <summary>
			/// Ends a regen check: clears pending and the queued errors, then runs the queued
			/// successes once. On failure the wrapped onError has already emptied the success
			/// queue, so queued successes run here only after a success.
			/// </summary>
			private void CheckEnerdjinnsRegenComplete()
			{
				pendingCheckEnerdjinnsRegen = false;
				onCheckEnerdjinnsRegenError = null;
				if (onCheckEnerdjinnsRegenComplete != null)
				{
					onCheckEnerdjinnsRegenComplete();
					onCheckEnerdjinnsRegenComplete = null;
				}
			}

			/// <summary>
			/// Brings the enerdjinn balance in line with elapsed time and the maximum. After a
			/// contest check and a server-time read it adds regenerated enerdjinns, removes excess
			/// ones or does nothing, writing the regen timestamp after a balance change.
			/// </summary>
			public void CheckEnerdjinnsRegen(SuccessDelegate onSuccess = null, ErrorDelegate onError = null)
			{
				// Offline, anonymous and training modes report success at once without touching
				// balances.
				if(OfflineModeManager.IsOffline() || OfflineModeManager.IsAnonymous() || OfflineModeManager.IsTraining())
                {
					if(onSuccess != null)
						onSuccess();
					return;
				}

				if (pendingCheckEnerdjinnsRegen)
				{
					onCheckEnerdjinnsRegenComplete += onSuccess;
					onCheckEnerdjinnsRegenError += onError;
				}
				else
				{
					pendingCheckEnerdjinnsRegen = true;
					// The caller's onError is wrapped so that a failure also reaches every queued
					// error callback and empties both queues.
					ErrorDelegate callerOnError = onError;
					onError = delegate(string _errorMessage)
					{
						ErrorDelegate queuedOnError = onCheckEnerdjinnsRegenError;
						onCheckEnerdjinnsRegenComplete = null;
						onCheckEnerdjinnsRegenError = null;
						if (callerOnError != null)
							callerOnError(_errorMessage);
						if (queuedOnError != null)
							queuedOnError(_errorMessage);
					};
					CheckCurrentContest(delegate()
					{
						ServerTime(delegate(DateTime _serverTime)
						{
							if (userAccount.enerdjinns < enerdjinnsMaxNumber)
							{
								DateTime lastEnerdjinnsUpdate;
								int enerdjinnsToAdd = 0;
								// No timestamp yet: refill to the maximum and start the clock at
								// server time, e.g. 1 of 3 adds 2.
								if (string.IsNullOrEmpty(userAccount.lastEnerdjinnsUpdate))
								{
									lastEnerdjinnsUpdate = _serverTime;
									enerdjinnsToAdd = enerdjinnsMaxNumber - userAccount.enerdjinns;
								}
								else
								{
									lastEnerdjinnsUpdate = ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(userAccount.lastEnerdjinnsUpdate);
									// Otherwise whole wait periods since the last update are
									// counted and the timestamp advances with them.
									CalculateEnerdjinnsToRegen(_serverTime, ref lastEnerdjinnsUpdate, ref enerdjinnsToAdd);
								}

								if (enerdjinnsToAdd > 0)
								{
									Dictionary<string, object> transactionFields = new Dictionary<string, object>();
									transactionFields[AccountManager.ContestEnerdjinnsName] = enerdjinnsToAdd;

									// The transaction type is EUFL right after registration and
									// EUR otherwise.
									var TransactionDescriptionTypeTinyJson = !Singleton<LoginFormManager>.Instance.hasJustRegistered ? ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.EUR.ToString() : ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.EUFL.ToString();
									Dictionary<string, object> transactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(
									TransactionDescriptionTypeTinyJson, 
									gameVersionParameters.tinyProductName, 
									userAccount.email, 
									string.Empty, 
									0,
									(int)transactionFields[AccountManager.ContestEnerdjinnsName],
									0, 
									0);

									Transaction(
									null,
									null,
									null,
									transactionFields,
									transactionDescription,
									delegate()
									{
										// The new timestamp is written only after the balance
										// transaction succeeds.
										EnerdjinnsUpdate(lastEnerdjinnsUpdate, delegate()
										{
											if (onSuccess != null)
												onSuccess();
											CheckEnerdjinnsRegenComplete();
										},
										delegate(string _errorMessage)
										{
											if (onError != null)
												onError(_errorMessage);
											CheckEnerdjinnsRegenComplete();
										});
									},
									delegate(string _errorMessage)
									{
										if (onError != null)
											onError(_errorMessage);
										CheckEnerdjinnsRegenComplete();
									});
								}
								else
								{
									// Below the maximum but no full period has passed: nothing is
									// written and the timestamp stays.
									if (onSuccess != null)
										onSuccess();
									CheckEnerdjinnsRegenComplete();
								}
							}
							else if (userAccount.enerdjinns > enerdjinnsMaxNumber)
							{
								// Above the maximum: a negative EUD transaction trims the excess,
								// e.g. 5 with maximum 3 sends EN = -2, and the timestamp becomes
								// server time.
								Dictionary<string, object> transactionFields = new Dictionary<string, object>();
								transactionFields[AccountManager.ContestEnerdjinnsName] = enerdjinnsMaxNumber - userAccount.enerdjinns;

								Dictionary<string, object> transactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.EUD.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, 0, (int)transactionFields[AccountManager.ContestEnerdjinnsName], 0, 0);

								Transaction(
								null,
								null,
								null,
								transactionFields,
								transactionDescription,
								delegate()
								{
									EnerdjinnsUpdate(_serverTime, delegate()
									{
										if (onSuccess != null)
											onSuccess();
										CheckEnerdjinnsRegenComplete();
									},
									delegate(string _errorMessage)
									{
										if (onError != null)
											onError(_errorMessage);
										CheckEnerdjinnsRegenComplete();
									});
								},
								delegate(string _errorMessage)
								{
									if (onError != null)
										onError(_errorMessage);
									CheckEnerdjinnsRegenComplete();
								});
							}
							else
							{
								// Exactly at the maximum there is nothing to change.
								if (onSuccess != null)
									onSuccess();
								CheckEnerdjinnsRegenComplete();
							}
						},
						delegate(string _errorMessage)
						{
							if (onError != null)
								onError(_errorMessage);
							CheckEnerdjinnsRegenComplete();
						});
					},
					delegate(string _errorMessage)
					{
						if (onError != null)
							onError(_errorMessage);
						CheckEnerdjinnsRegenComplete();
					});
				}

			}

			/// <summary>
			/// Calculates the enerdjinns to regen according enerdjinnsRegenWaitMinutes, handle max Enerdjinns.
			/// </summary>
			/// <param name="_serverTime">_server time.</param>
			/// <param name="lastEnerdjinnsUpdate">Last enerdjinns update., In Out value</param>
			/// <param name="enerdjinnsToAdd">Amount of Enerdjinns to regen , In Out value </param>
			private void CalculateEnerdjinnsToRegen(DateTime _serverTime, ref DateTime lastEnerdjinnsUpdate, ref int enerdjinnsToAdd)
			{
				TimeSpan waitingTime = new TimeSpan(0, enerdjinnsRegenWaitMinutes, 0);
				// Example with maximum 3, a 60-minute wait and balance 1: a last update 90 minutes
				// ago adds 1 and moves the stamp forward 60 minutes, keeping 30 minutes of
				// progress; 150 minutes ago adds 2 and reaches the maximum.
				while (enerdjinnsToAdd + (int)userAccount.enerdjinns < enerdjinnsMaxNumber && DateTime.Compare(lastEnerdjinnsUpdate.Add(waitingTime), _serverTime) <= 0)
				{
					lastEnerdjinnsUpdate += waitingTime;
					enerdjinnsToAdd++;
				}

				// At the maximum the clock restarts at server time, so time spent full does not
				// count toward the next enerdjinn.
				if (enerdjinnsToAdd + (int)userAccount.enerdjinns >= enerdjinnsMaxNumber)
				{
					lastEnerdjinnsUpdate = _serverTime;
				}
			}

			public void EnerdjinnsUpdate(DateTime _lastEnerdjinnsUpdate, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				// Writes the regen timestamp as ISO text to the private store and mirrors it
				// locally on done == 1. onSuccess runs on every outcome and errors are not
				// reported, so callers never stall on this write.
				string newLastEnerdjinnsUpdate = ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(_lastEnerdjinnsUpdate);
				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.lastEnerdjinnsUpdate, newLastEnerdjinnsUpdate,
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						userAccount.lastEnerdjinnsUpdate = newLastEnerdjinnsUpdate;
					}
					if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					if (onSuccess != null)
						onSuccess(); // On continue malgré le problème
				});
			}

			/// <summary>
			/// Charges one booster and can credit crystals in the same Transaction: a positive
			/// price becomes a private BT debit, e.g. price 2 gives BT = -2, and positive crystals
			/// become a game-domain credit on the contest crystal field. Both sides use type SC
			/// with the booster name in brackets; DjinnHouse mode skips the offline check.
			/// </summary>
			public void UserSpendsBoosterTokensOnce(int _boosterPrice, int _crystals, string _boosterName, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(!OfflineModeManager.IsDjinnHouse() && OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
                {
					return;
                }

				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> transactionFieldsDomain = new Dictionary<string, object>();
					if (_boosterPrice > 0)
					{
						transactionFieldsDomain[AccountManager.ContestBoosterTokensName] = -_boosterPrice;
					}

					ClanOfTheCloud.CloudBuilder_Models.TransactionDescription transactionDescriptionDomain = new ClanOfTheCloud.CloudBuilder_Models.TransactionDescription();
					transactionDescriptionDomain.TT = ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.SC.ToString();
					transactionDescriptionDomain.GC = gameVersionParameters.tinyProductName;
					transactionDescriptionDomain.UE = userAccount.email;
					transactionDescriptionDomain.BU = "["+_boosterName+"]";
					transactionDescriptionDomain.BT = _boosterPrice <= 0 ? 0 : (int)transactionFieldsDomain[AccountManager.ContestBoosterTokensName];
					transactionDescriptionDomain.EN = 0;
					transactionDescriptionDomain.EB = 0;
					transactionDescriptionDomain.JC = 0;

					// Without crystals the global side stays null and only the private part is
					// sent; with price and crystals both 0 nothing non-zero remains and
					// Transaction succeeds without a request.
					Dictionary<string, object> transactionFieldsSchool = null;
					ClanOfTheCloud.CloudBuilder_Models.TransactionDescription transactionDescriptionSchool = null;
					string transactionSchoolDomain = null;

					if (_crystals > 0)
					{
						transactionFieldsSchool = new Dictionary<string, object>();
						transactionFieldsSchool[AccountManager.ContestDorrolixCrystalsName] = _crystals;

						transactionDescriptionSchool = new ClanOfTheCloud.CloudBuilder_Models.TransactionDescription();
						transactionDescriptionSchool.TT = ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.SC.ToString();
						transactionDescriptionSchool.GC = gameVersionParameters.tinyProductName;
						transactionDescriptionSchool.UE = userAccount.email;
						transactionDescriptionSchool.BU = "["+_boosterName+"]";
						transactionDescriptionSchool.BT = _boosterPrice <= 0 ? 0 : (int)transactionFieldsDomain[AccountManager.ContestBoosterTokensName];
						transactionDescriptionSchool.EN = 0;
						transactionDescriptionSchool.EB = 0;
						transactionDescriptionSchool.JC = _crystals;

						transactionSchoolDomain = "com.ralverex.ralverex.YOUR_DOMAIN_ID";
					}

					Transaction(transactionSchoolDomain, transactionFieldsSchool, transactionDescriptionSchool == null ? null : transactionDescriptionSchool.ToDictionary(), transactionFieldsDomain, transactionDescriptionDomain.ToDictionary(), onSuccess, onError);
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Charges the total booster price for an in-game purchase as a private IG transaction.
			/// </summary>
			public void UserSpendsBoosterTokensInGame(int _totalBoostersPrice, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(!OfflineModeManager.IsDjinnHouse() && OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
                {
					return;
                }

				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> transactionFields = new Dictionary<string, object>();
					if (_totalBoostersPrice > 0)
					{
						transactionFields[AccountManager.ContestBoosterTokensName] = -_totalBoostersPrice;
					}

					ClanOfTheCloud.CloudBuilder_Models.TransactionDescription transactionDescription = new ClanOfTheCloud.CloudBuilder_Models.TransactionDescription();
					transactionDescription.TT = ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.IG.ToString();
					transactionDescription.GC = gameVersionParameters.tinyProductName;
					transactionDescription.UE = userAccount.email;
					transactionDescription.BU = "";
					transactionDescription.BT = _totalBoostersPrice <= 0 ? 0 : (int)transactionFields[AccountManager.ContestBoosterTokensName];
					transactionDescription.EN = 0;
					transactionDescription.EB = 0;
					transactionDescription.JC = 0;

					// The booster field of the description carries the usage stats from
					// ShopActions.
					if (transactionDescription.TT == ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.IG.ToString())
					{
						transactionDescription.BU = Singleton<ShopActions>.Instance.GetBoostersUsedStats();
					}

					Transaction(
					null,
					null,
					null,
					transactionFields,
					transactionDescription.ToDictionary(),
					onSuccess,
					onError);
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Charges a game start: the booster total plus one enerdjinn, or one bonus enerdjinn
			/// when the regular balance is 0. Type GS makes Transaction use the social batch.
			/// </summary>
			public void UserSpendsEnerdjinnAndBoosterTokens(int _totalBoostersPrice, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(!OfflineModeManager.IsDjinnHouse() && OfflineModeManager.CheckOfflineModeError(true, true, true, onError))
                {
					return;
                }

				CheckCurrentContest(delegate()
				{
					Dictionary<string, object> transactionFields = new Dictionary<string, object>();

					if(_totalBoostersPrice > 0)
						transactionFields[AccountManager.ContestBoosterTokensName] = -_totalBoostersPrice;

					ClanOfTheCloud.CloudBuilder_Models.TransactionDescription transactionDescription = new ClanOfTheCloud.CloudBuilder_Models.TransactionDescription();
					transactionDescription.TT = ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GS.ToString();
					transactionDescription.GC = gameVersionParameters.tinyProductName;
					transactionDescription.UE = userAccount.email;
					transactionDescription.BU = "";
					transactionDescription.BT = _totalBoostersPrice <= 0 ? 0 : (int)transactionFields[AccountManager.ContestBoosterTokensName];
					transactionDescription.EN = 0;
					transactionDescription.EB = 0;
					transactionDescription.JC = 0;

					if (transactionDescription.TT == ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GS.ToString())
					{
						transactionDescription.BU = Singleton<ShopActions>.Instance.GetBoostersUsedStats();
					}

					// At or above the maximum the regen clock is idle, so it restarts at server
					// time before the debit; e.g. 3 of 3 starts the 60-minute wait now, while 2 of
					// 3 keeps the running one.
					bool needEnerdjinnsTimerUpdate = false;
					if(userAccount.enerdjinns > 0)
					{
						transactionFields[AccountManager.ContestEnerdjinnsName] = -1;
						transactionDescription.EN = (int)transactionFields[AccountManager.ContestEnerdjinnsName];
						needEnerdjinnsTimerUpdate = (userAccount.enerdjinns >= enerdjinnsMaxNumber);
					}
					else
					{
						transactionFields[AccountManager.ContestEnerdjinnsBonusName] = -1;
						transactionDescription.EB = (int)transactionFields[AccountManager.ContestEnerdjinnsBonusName];
					}

					if (needEnerdjinnsTimerUpdate)
					{
						ServerTime(delegate(DateTime _serverTime)
						           {
							// EnerdjinnsUpdate always reports success, so the debit runs even if
							// the timestamp write fails.
							EnerdjinnsUpdate(_serverTime, delegate()
							                 {
								Transaction(
								null,
								null,
								null,
								transactionFields,
								transactionDescription.ToDictionary(),
								delegate()
								{
									onSuccess();
								},
								onError);
							},
							                 onError);
						           },
						           onError);
					}
					else
					{
						Transaction(
						null,
						null,
						null,
						transactionFields,
						transactionDescription.ToDictionary(),
						onSuccess,
						onError);
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Transaction

			#region EndGameBatch
			/// <summary>
			/// Submits a finished game's score and returns the crystal multiplier result. Anonymous
			/// or training mode returns an empty result. Offline, a popup offers retry, which tests
			/// the ping, restarts pinging and submits again whatever the ping outcome, or cancel,
			/// which returns an empty result. Otherwise the EndGameMultiplier batch runs after a
			/// contest check.
			/// </summary>
			public void EndGameBatch(int _score, SuccessEndGameMultiplierDelegate onSuccess)
			{
				if (OfflineModeManager.IsAnonymous() || OfflineModeManager.IsTraining())
				{
					if (onSuccess != null)
						onSuccess(new ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson());
					return;
				}
				else if (OfflineModeManager.IsOffline() && !OfflineModeManager.IsTraining())
				{
					var popupTitle = LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcClanSetupErrorTitle);
					var popupDescription = LocalizationManager.Get(localizationKeys.ScoreRetry);
					var retryTestPingAction =
						new List<EventDelegate>() {
								new EventDelegate(() => {
									Singleton<OfflineModeManager>.Instance.TestPing(
										   () =>
										   {
											   Singleton<OfflineModeManager>.Instance.StartPing(false);
											   EndGameBatch(_score, onSuccess);
											} ,
										  (string error) =>
										  {
											  Singleton<OfflineModeManager>.Instance.StartPing(false);
											  EndGameBatch(_score, onSuccess);
										   });
									})
							};
					var cancelAction =
						new List<EventDelegate>()
						{
							new EventDelegate(() =>
							{
								if (onSuccess != null)
									onSuccess(new ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson());
							})
						};
					PopUpTools.CreateErrorActionBoxWithChoices(popupTitle, popupDescription, retryTestPingAction, LocalizationManager.Get(localizationKeys.Retry), cancelAction, LocalizationManager.Get(localizationKeys.Cancel));
				}
				else if (!Singleton<AntiCheatManager>.Instance.PlayerHasCheated)
				{
					PopUpToolsManager.CreateBoxCall popupCall = Singleton<PopUpToolsManager>.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(localizationKeys.SendingScore), 0.5f);

					CheckCurrentContest(delegate()
					{
						// Crystals are sent as 0 from the client; the amount won comes back in
						// crystalsWonTotal.
						Dictionary<string, object> crystalsWon = new Dictionary<string, object>();
						crystalsWon[AccountManager.ContestDorrolixCrystalsName] = 0;

						Dictionary<string, object> transactionDescription = ClanOfTheCloud.CloudBuilder_Models.TransactionDescription.ToDictionary(ClanOfTheCloud.CloudBuilderManager.eTransactionTypeTinyJson.GE.ToString(), gameVersionParameters.tinyProductName, userAccount.email, string.Empty, 0, 0, 0, (int)crystalsWon[AccountManager.ContestDorrolixCrystalsName]);

						Dictionary<string, object> scoreInfo = ClanOfTheCloud.CloudBuilder_Models.ScoreInfo.ToDictionary(gameVersionParameters.tinyProductName, userAccount.email, _score);

						// The EndGame batch combines the games list key, product name, crystal
						// field, description, leaderboard name with high-to-low sorting, the score
						// and its score info.
						Dictionary<string, object> _batchValidation = ClanOfTheCloud.CloudBuilder_BatchModels.EndGame.ToDictionary(
						AccountManager.ContestName,
						"com.ralverex.ralverex.YOUR_DOMAIN_ID",
						Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.games,
						gameVersionParameters.productName,
						"com.ralverex.ralverex.YOUR_DOMAIN_ID",
						JsonMapper.ToJson(crystalsWon),
						JsonMapper.ToJson(transactionDescription),
						AccountManager.ContestLeaderboardName,
						ClanOfTheCloud.CloudBuilderManager.eScoreSortingMethod.hightolow.ToString(),
						_score,
						JsonMapper.ToJson(scoreInfo),
						false);

						ClanOfTheCloud.CloudBuilder_User.Batch("com.ralverex.ralverex.YOUR_DOMAIN_ID", "EndGameMultiplier", JsonMapper.ToJson(_batchValidation),
						delegate(object _batchResult)
						{
							Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
							if (_batchResult != null)
							{
								ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson endGameMultiplierJson = _batchResult as ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson;
								if (endGameMultiplierJson != null)
								{
									if (Singleton<LogRequestManager>.Instance != null)
									{
										Singleton<LogRequestManager>.Instance.SendLogScore(_score.ToString(), endGameMultiplierJson.crystalsWonTotal.ToString());
									}

									if (Singleton<AnalyticsManager>.Instance != null)
									{
										Singleton<AnalyticsManager>.Instance.SendScore(_score, endGameMultiplierJson.crystalsWonTotal, UnityEngine.Mathf.RoundToInt(Time.timeSinceLevelLoad), userAccount.dorrolixCrystals, userAccount.gamesPlayedToShowBoosters);
									}

									// Won crystals are added to the local balance and the
									// leaderboard score is reposted; 0 leaves both alone.
									if (endGameMultiplierJson.crystalsWonTotal != 0)
									{
										userAccount.dorrolixCrystals = userAccount.dorrolixCrystals + endGameMultiplierJson.crystalsWonTotal;
										ScoreDorrolixCrystals();
									}

									onSuccess(endGameMultiplierJson);
								}
								else
								{
									FailedEndGameBatchPopUp(_score, onSuccess, LocalizationManager.Get(localizationKeys.ServerScriptError));
								}
							}
							else
							{
								FailedEndGameBatchPopUp(_score, onSuccess, LocalizationManager.Get(localizationKeys.ServerScriptError));
							}
						},
						delegate(string _errorMessage)
						{
							Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
							FailedEndGameBatchPopUp(_score, onSuccess, _errorMessage);
						});
					},
					delegate(string _errorMessage)
					{
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
						FailedEndGameBatchPopUp(_score, onSuccess, _errorMessage);
					});
				}
				else
				{
					// A player flagged by AntiCheatManager gets an empty result and no submission.
					onSuccess(new ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson());
				}

			}

			/// <summary>
			/// Last failure popup, kept so back-to-menu can wait for it to close.
			/// </summary>
			private PopUp failedEndGameBatchPopUp = null;

			/// <summary>
			/// Shows retry or back-to-menu after a failed submission. Retry submits again with the
			/// same callback. Back-to-menu loads the menu scene once the stored popup is destroyed,
			/// or at once when none is stored; the lambda reads the field when clicked, so the
			/// assignment below is in place by then.
			/// </summary>
			private void FailedEndGameBatchPopUp(int _score, SuccessEndGameMultiplierDelegate onSuccess, string _errorMessage)
			{
				var endGameBatchRetry = 
					new List<EventDelegate>() {
						new EventDelegate(() => {
							EndGameBatch(_score, onSuccess);
						})
					};
				var endGameBatchBackToMenu = 
					new List<EventDelegate>() {
						new EventDelegate(() => {
							if(failedEndGameBatchPopUp != null)
                            {
								failedEndGameBatchPopUp.onPopupDestroyed += () => SceneLoader.LoadScene(MenuParameters.Get().menuSceneName, null, null);
							}
							else
                            {
								SceneLoader.LoadScene(MenuParameters.Get().menuSceneName, null, null);
							}
						})
					};
				ErrorHandler.AddErrorData("endgame", _errorMessage);
				failedEndGameBatchPopUp = ErrorHandler.DisplayMessageWithChoices(LocalizationManager.Get(localizationKeys.CantValidateEndGameTitle).ToUpper(), LocalizationManager.Get(localizationKeys.CantValidateEndGame), endGameBatchRetry, LocalizationManager.Get(localizationKeys.Retry), endGameBatchBackToMenu, LocalizationManager.Get(localizationKeys.ScoreScreenBackToMenu));
			}

			#endregion EndGameBatch

			#region Cheater        
			/// <summary>
			/// Appends a detection entry with ISO time, game, cheat type and severity to the
			/// cheatDetections property by reading it, appending and writing it back.
			/// </summary>
			public void AddCheatDetectionProperty(DateTime _detectionTime, string _gameConcerned, ClanOfTheCloud.CloudBuilderManager.eCheatTypeTinyJson _cheatType, ClanOfTheCloud.CloudBuilderManager.eCheatSeverityTinyJson _severity, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.GetProperty(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.cheatDetections, "com.ralverex.ralverex.YOUR_DOMAIN_ID",
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetPropertyResult _getPropertyResult)
				{
					Dictionary<string, object> newCheatDetection = ClanOfTheCloud.CloudBuilder_Models.CheatDetectionProperty.ToDictionary(
					ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(_detectionTime),
					_gameConcerned,
					_cheatType.ToString(),
					_severity.ToString()
					);
					Dictionary<string, object> batchParams = new Dictionary<string, object>();
					batchParams["key"] = Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.propertiesKeys.cheatDetections;
					// The new entry is merged into the existing JSON text read just above.
					batchParams["value"] = ClanOfTheCloud.CloudBuilder_Models.CheatDetectionProperty.AppendDictionaryToJsonString(newCheatDetection, _getPropertyResult.properties.cheatDetections);
					ClanOfTheCloud.CloudBuilder_User.SetProperty(JsonMapper.ToJson(batchParams), "com.ralverex.ralverex.YOUR_DOMAIN_ID",
					delegate(ClanOfTheCloud.CloudBuilder_UserObjects.SetPropertyResult _setPropertyResult)
					{
						if (_setPropertyResult.done == 1)
						{
							if (onSuccess != null)
								onSuccess();
						}
						else
						{
							onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserSetPropertyError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
						}
					},
					delegate(string _errorMessage)
					{
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Cheater

			#region Others
			#region Facebook        
			/// <summary>
			/// Shape of a link operation with optional callbacks, so FacebookAskLink can receive
			/// FacebookLink or another operation of the same form.
			/// </summary>
			public delegate void FacebookLinkDelegate(SuccessDelegate onSuccess = null, ErrorDelegate onError = null);

			/// <summary>
			/// Asks whether to link Facebook. Yes runs the link operation, whose success calls
			/// _onLinkingComplete and whose failure re-enables the given button; No re-enables the
			/// button at once.
			/// </summary>
			public void FacebookAskLink(GameObject _buttonToSetActive, FacebookLinkDelegate _facebookLink, SuccessDelegate _onLinkingComplete)
			{
				List<EventDelegate> yesButtonsEvent = new List<EventDelegate>();
				yesButtonsEvent.Add(new EventDelegate(() =>
				{
					_facebookLink(
						() =>
						{
							_onLinkingComplete();
						},
						(string _errorMessage) =>
						{
							_buttonToSetActive.SetActive(true);
						});
				}));

				List<EventDelegate> noButtonsEvent = new List<EventDelegate>();
				noButtonsEvent.Add(new EventDelegate(() =>
				{
					_buttonToSetActive.SetActive(true);
				}));
				PopUpTools.CreateYesNoBox(LocalizationManager.Get(localizationKeys.FacebookAccountNotLinked), yesButtonsEvent, noButtonsEvent);
			}

			/// <summary>
			/// Links Facebook; on done == 1 linkedFacebookAccount is set to the localized
			/// FacebookAccountUnknown text so the field is no longer empty.
			/// </summary>
			public void FacebookLink(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.Link(ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(),
													  delegate(ClanOfTheCloud.CloudBuilder_UserObjects.LinkResult linkResult)
													  {
														  if (linkResult.done == 1)
														  {
															  userAccount.linkedFacebookAccount = LocalizationManager.Get(localizationKeys.FacebookAccountUnknown);
															  if (onSuccess != null)
																  onSuccess();
														  }
														  else
														  {
															  onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserLinkError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
														  }
													  },
													  delegate(string _errorMessage)
													  {
														  onError(_errorMessage);
													  });
			}

			/// <summary>
			/// Unlinks Facebook and clears linkedFacebookAccount on done == 1.
			/// </summary>
			public void FacebookUnlink(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.Unlink(ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(),
														delegate(ClanOfTheCloud.CloudBuilder_UserObjects.UnlinkResult _unlinkResult)
														{
															if (_unlinkResult.done == 1)
															{
																userAccount.linkedFacebookAccount = string.Empty;
																if (onSuccess != null)
																	onSuccess();
															}
															else
															{
																onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserUnlinkError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
															}
														},
														delegate(string _errorMessage)
														{
															onError(_errorMessage);
														});
			}

			/// <summary>
			/// Needs the URL config, fetches this player's godfather code and posts a Facebook
			/// message whose link is the code page base URL followed by the code, with localized
			/// title, body and image. onSuccess(1) runs right after the post is sent, without
			/// waiting for its result.
			/// </summary>
			public void FacebookPublishGodfatherCode(SuccessIntDelegate onSuccess, ErrorDelegate onError)
			{
				UrlConfig(delegate(object _urlConfig)
				          {
								if (_urlConfig != null)
								{
                            		ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey urlConfigKey = _urlConfig as ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey;
                            		if (urlConfigKey != null)
                            		{
										ClanOfTheCloud.CloudBuilder_User.GetGodfatherCode("com.ralverex.ralverex.YOUR_DOMAIN_ID",
										delegate(ClanOfTheCloud.CloudBuilder_UserObjects.GetGodfatherCodeResult _getGodfatherCodeResult)
										{
											Dictionary<string, object> messageToPublish = new Dictionary<string, object>();
											messageToPublish["link"] = urlConfigKey.ralverexWebsiteGodfatherCode.ToString() + _getGodfatherCodeResult.godfathercode.ToString();
											messageToPublish["name"] = LocalizationManager.Get(localizationKeys.PublishingGodfatherCodeTitle);
											messageToPublish["body"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingGodfatherCode), _getGodfatherCodeResult.godfathercode, urlConfigKey.ralverexWebsiteGodfatherCode.ToString());
											messageToPublish["picture"] = urlConfigKey.publishGodfatherCodeImage.ToString();
											ClanOfTheCloud.CloudBuilder_User.Publish(ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(), JsonMapper.ToJson(messageToPublish),
											delegate(ClanOfTheCloud.CloudBuilder_UserObjects.PublishResult _publishResult)
											{
											},
											delegate(string _errorMessage)
											{
											});

											onSuccess(1);
										},
										delegate(string _errorMessage)
										{
											onError(_errorMessage);
										});
                            		}
                            		else
                            		{
                               			onError(LocalizationManager.Get(localizationKeys.CantGetUrlConfig));
                            		}
								}
								else
								{
									onError(LocalizationManager.Get(localizationKeys.CantGetUrlConfig));
								}
				          },
				delegate(string _errorMessage)
				{
					onError(_errorMessage);

				});
			}

			/// <summary>
			/// Looks up this game in the games list by productName and posts a score message. With
			/// IsInReviewMode true the message uses the PublishingScoreIOS text and the game image;
			/// otherwise it names the chosen dream with its Facebook image, or uses the no-dream
			/// text and the game image. A missing game entry is an error, and onSuccess(1) does not
			/// wait for the post.
			/// </summary>
			public void FacebookPublishScore(int _score, int _dorrolixCrystals, SuccessIntDelegate onSuccess, ErrorDelegate onError)
			{
				UrlConfig(
						delegate(object _urlConfig)
						{
							if (_urlConfig != null)
							{
								ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey urlConfigKey = _urlConfig as ClanOfTheCloud.CloudBuilder_Models.UrlConfigKey;
								if (urlConfigKey != null)
								{
									ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.games,
									delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
									{
										List<Game> games = JsonMapper.ToObject<List<Game>>((string)_keyValueReadResult.value);
										foreach (Game game in games)
										{
											if (game.name == gameVersionParameters.productName)
											{
												Dictionary<string, object> messageToPublish = new Dictionary<string, object>();
												messageToPublish["link"] = string.Empty;
												// urlConfig is already cached when this runs, so
												// GetURL answers synchronously and the landing link
												// is filled before the message is serialized.
												GetURL( // URL LANDING FACEBOOK
												AccountManager.eRalverexUrls.RalverexWebsiteFacebookLanding,
												delegate(string url)
												{
													messageToPublish["link"] = url;
												},
												delegate(string error)
												{
												}
												);
												if (!Singleton<AccountManager>.Instance.IsInReviewMode)
												{
													messageToPublish["name"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingScoreTitle), game.name);
													if (Singleton<DreamManager>.Instance.dream == null)
													{
														messageToPublish["body"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingScoreWithoutDream), _dorrolixCrystals);
														messageToPublish["picture"] = game.publishImage;
													}
													else
													{
														messageToPublish["body"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingScore), _dorrolixCrystals, Singleton<DreamManager>.Instance.dream.TitleLocalized);
														messageToPublish["picture"] = Singleton<DreamManager>.Instance.dream.facebookURL;
													}
												}
												else
												{
													messageToPublish["name"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingScoreTitle), game.name);
													messageToPublish["body"] = string.Format(LocalizationManager.Get(localizationKeys.PublishingScoreIOS), _dorrolixCrystals, game.name);
													messageToPublish["picture"] = game.publishImage;
												}
												ClanOfTheCloud.CloudBuilder_User.Publish(ClanOfTheCloud.CloudBuilderManager.eConnectingNetwork.facebook.ToString(), JsonMapper.ToJson(messageToPublish),
													delegate(ClanOfTheCloud.CloudBuilder_UserObjects.PublishResult _publishResult)
													{
												},
												delegate(string _errorMessage)
												{
											});
												onSuccess(1);
												return;
											}
										}
										onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserPublishError), LocalizationManager.Get(localizationKeys.GameNotFound)));
									},
									delegate(string _errorMessage)
									{
									onError(_errorMessage);
								});
								}
								else
								{
								onError(LocalizationManager.Get(localizationKeys.CantGetUrlConfig));
							}
						}
						else
						{
						onError(LocalizationManager.Get(localizationKeys.CantGetUrlConfig));
					}
				},
				delegate(string _errorMessage)
				{
				onError(_errorMessage);

			});
			}
			#endregion Facebook

			#region Tutorial
			/// <summary>
			/// Stores the flag via bool.ToString, so the text is True or False, and mirrors it
			/// locally on done == 1.
			/// </summary>
			public void SetUserCompletedTutorial(bool _completedTutorial, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.tutorialDone, _completedTutorial.ToString(),
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						userAccount.tutorialDone = _completedTutorial.ToString();
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Tutorial

			#region Wheel
			/// <summary>
			/// Tells whether the wheel can be played: true when the last play's day is before the
			/// server's current day, or when no play was recorded (KeyNotFound). The loading box is
			/// closed on every path.
			/// </summary>
			public void CanUserPlayWheel(SuccessBoolDelegate onSuccess, ErrorDelegate onError)
			{
				PopUpToolsManager.CreateBoxCall popupCall = Singleton<PopUpToolsManager>.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(localizationKeys.LoginLoaderDefault), 0.5f);
				ServerTime(delegate(DateTime _serverTime)
				{
					ClanOfTheCloud.CloudBuilder_User.KeyValueRead("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.lastWheelPlayed,
					delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueReadResult _keyValueReadResult)
					{
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
						userAccount.lastWheelPlayed = _keyValueReadResult.value;
						if (onSuccess != null)
							onSuccess(ClanOfTheCloud.CloudBuilderManager.IsFirstDateDayBeforeSecondDateDay(ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(_keyValueReadResult.value), _serverTime));
					},
					delegate(string _errorMessage)
					{
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
						if (_errorMessage == "KeyNotFound")
						{
							if (onSuccess != null)
								onSuccess(true);
						}
						else
						{
							onError(_errorMessage);
						}
					});
				},
				delegate(string _errorMessage)
				{
					Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Records the current server time as the last wheel play and mirrors it locally on
			/// done == 1.
			/// </summary>
			public void UserPlayedWheel(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				PopUpToolsManager.CreateBoxCall popupCall = Singleton<PopUpToolsManager>.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(localizationKeys.SendingScore), 0.5f);
				ServerTime(delegate(DateTime _serverTime)
				{
					string newLastWheelPlayed = ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(_serverTime);
					ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.lastWheelPlayed, newLastWheelPlayed,
					delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
					{
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
						if (_keyValueWriteResult.done == 1)
						{
							userAccount.lastWheelPlayed = newLastWheelPlayed;
							if (onSuccess != null)
								onSuccess();
						}
						else
						{
							onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
						}
					},
					delegate(string _errorMessage)
					{
						Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					Singleton<PopUpToolsManager>.Instance.CancelOrClosePopUp(popupCall);
					onError(_errorMessage);
				});
			}
			#endregion Wheel

			#region Choose Dream
			/// <summary>
			/// NONE stands for dream id 0, which WriteDream ignores.
			/// </summary>
			public enum eChosenDream { NONE = 0 }
			/// <summary>
			/// Checks the contest first because WriteDream writes under a key that includes the
			/// contest name.
			/// </summary>
			public void SetDream(Dream dream, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
					CheckCurrentContest(delegate ()
					{
						WriteDream(dream, onSuccess, onError);
					}, onError);
			}

			/// <summary>
			/// Stores the dream id under the contest-scoped chosen-dream key and, on done == 1,
			/// makes it the DreamManager dream and the account's chosen dream. A dream with id 0
			/// returns without invoking either callback.
			/// </summary>
			protected void WriteDream(Dream dream, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if (dream.id == 0) return;

				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("com.ralverex.ralverex.YOUR_DOMAIN_ID", AccountManager.ContestChosenDreamName, dream.id.ToString(),
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						Singleton<DreamManager>.Instance.dream = dream;
						userAccount.chosenDream = dream.id;
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Choose Dream

			#region Carte Fidelite
			/// <summary>
			/// Set once today's stamp is known to exist, either written by TamponneCarteFidelite or
			/// found already stored; it blocks further stamping until Logout clears it.
			/// </summary>
			public bool carteFideliteDejaTamponne;

			/// <summary>
			/// Upper bound for the stamp counter.
			/// </summary>
			public int maxStamp = 25;
			/// <summary>
			/// Daily stamp card stored as an ISO date and a count joined by a comma. With no card,
			/// or a date that fails to parse, the count starts at 1. A later day in the same month
			/// and year adds one, a different month or year resets to 1, and anything else writes
			/// nothing. Example: saved day 3 with count 4 and today day 5 of that month gives 5;
			/// today in the next month gives 1.
			/// </summary>
			public void UpdateCarteFidelite(SuccessDelegate OnNewDayConnection = null)
			{
				if(carteFideliteDejaTamponne)
                {
					return;
                }

				SuccessDateTimeDelegate timeCallback = (_serverTime) =>
													{

														int actualDay = _serverTime.Day;
														int actualMonth = _serverTime.Month;
														int actualYear = _serverTime.Year;

														if (string.IsNullOrEmpty(userAccount.carteFidelite))
														{
															TamponneCarteFidelite(1, OnNewDayConnection);
														}
														else
														{
															string[] carteFidelite = userAccount.carteFidelite.ToString().Split(',');
															DateTime savedDate = _serverTime;
															try
															{
																savedDate = ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(carteFidelite[0]);
															}
															catch (Exception)
															{
																TamponneCarteFidelite(1, OnNewDayConnection);
																return;
															}
															int savedDay = savedDate.Day;
															int savedMonth = savedDate.Month;
															int savedYear = savedDate.Year;
															// The saved count is clamped to 0 to maxStamp before
															// use, e.g. 30 becomes 25, and the increment is
															// clamped again, so 25 stays 25.
															int compteur = Mathf.Clamp(int.Parse(carteFidelite[1]), 0, maxStamp);
															// A saved day equal to or later than today within
															// the same month reaches the final branch, which
															// only marks the card as stamped.
															if (actualDay > savedDay && actualMonth == savedMonth && actualYear == savedYear)
															{
																compteur = Mathf.Clamp(compteur += 1, 0, maxStamp);
																TamponneCarteFidelite(compteur, OnNewDayConnection);
															}
															else if (actualMonth != savedMonth || actualYear != savedYear)
															{
																compteur = 1;
																TamponneCarteFidelite(compteur, OnNewDayConnection);
															}
															// on a deja joué aujourd'hui, ne rien faire ou on a dejà tamponner une fois dans cette instance de jeu.
															else
															{
																carteFideliteDejaTamponne = true;
																userAccount.compteurCarteFidelite = compteur;
															}
														}
													};

				// Server-time failures are ignored and the card stays as it is.
				ServerTime(timeCallback,
													delegate(string _errorMessage)
													{
													}
											);
			}

			/// <summary>
			/// Writes the stamp using a fresh server time. Only a confirmed write sets the stamped
			/// flag, count and card text and calls OnNewDayConnection, so a failure leaves the flag
			/// false and the next UpdateCarteFidelite tries again.
			/// </summary>
			private void TamponneCarteFidelite(int _compteur, SuccessDelegate OnNewDayConnection)
			{
				if(carteFideliteDejaTamponne)
                {
					return;
                }

				SuccessDateTimeDelegate timeCallback = (_serverTime) =>
													{
														DateTime savedDate = _serverTime;
														string CarteFideliteDate = ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(savedDate) + "," + _compteur;
														ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.carteFidelite, CarteFideliteDate,
															delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
															{
																if (_keyValueWriteResult.done == 1)
																{
																	carteFideliteDejaTamponne = true;
																	userAccount.compteurCarteFidelite = _compteur;
																	userAccount.carteFidelite = CarteFideliteDate;
																	if (OnNewDayConnection != null)
																		OnNewDayConnection();
																}
															},
																delegate(string _errorMessage)
																{
																}
															);
													};

				ServerTime(timeCallback,
												  delegate(string _errorMessage)
												  {
												  }
											);
			}
			#endregion Carte Fidelite

			#region Leaderboard
			/// <summary>
			/// Reads a page of top scores from the contest leaderboard in the given domain;
			/// BestHighScore takes the count per page first and the page second, and the LB part of
			/// the result is passed back.
			/// </summary>
			public void GetLeaderboardScores(int page, int nbScores, SuccessObjectDelegate onResultGetLeaderboard, ErrorDelegate onError , string domain = "private")
			{
				CheckCurrentContest(delegate()
				{
					ClanOfTheCloud.CloudBuilder_Game.BestHighScore(nbScores, page, AccountManager.ContestLeaderboardName, 
						domain,
						delegate(ClanOfTheCloud.CloudBuilder_GameObjects.BestHighScoreResult _bestHighScoreResult)
						{
						if (onResultGetLeaderboard != null)
							onResultGetLeaderboard(_bestHighScoreResult.LB);
					},
						onError);
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Reads scores centered on the player, one by default, from the contest leaderboard
			/// and passes back the LB part.
			/// </summary>
			public void GetMyRank(SuccessObjectDelegate onResultGetRank, ErrorDelegate onError, int nbScores = 1, string domain = "private")
			{
				CheckCurrentContest(delegate()
				{
					ClanOfTheCloud.CloudBuilder_Game.CenteredScore(nbScores, AccountManager.ContestLeaderboardName, 
						domain,
						delegate(ClanOfTheCloud.CloudBuilder_GameObjects.CenteredScoreResult _centeredScoreResult)
						{
						if (onResultGetRank != null)
							onResultGetRank(_centeredScoreResult.LB);

					},
						onError);
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Leaderboard

			#region PanelGame
			/// <summary>
			/// Stores the server time of the game start as ISO text in the private store.
			/// </summary>
			public void WriteStartGameDateTime(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ServerTime(
				delegate(DateTime _dateTime)
				{
					ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.startGameDateTime,
						ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(_dateTime),
					delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
					{
						if (_keyValueWriteResult.done == 1)
						{
							if (onSuccess != null)
								onSuccess();
						}
						else
						{
							onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
						}
					},
					delegate(string _errorMessage)
					{
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			#region Looter
			/// <summary>
			/// Stores only the current server time under the crystals multiplier key;
			/// ReadCrystalsMultiplierData parses it back into a DateTime.
			/// </summary>
			protected void WriteCrystalsMultiplierData(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				ServerTime(
				delegate(DateTime _dateTime)
				{
					ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.crystalsMultiplierData,
						ClanOfTheCloud.CloudBuilderManager.DateTimeToIsoString(_dateTime),
					delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
					{
						if (_keyValueWriteResult.done == 1)
						{
							if (onSuccess != null)
								onSuccess();
						}
						else
						{
							onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
						}
					},
					delegate(string _errorMessage)
					{
						onError(_errorMessage);
					});
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}

			/// <summary>
			/// Missing keys reach onError unchanged, with no KeyNotFound special case.
			/// </summary>
			protected void ReadCrystalsMultiplierData(SuccessDateTimeDelegate onSuccess, ErrorDelegate onError)
			{
				ClanOfTheCloud.CloudBuilder_User.KeyValueRead("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.crystalsMultiplierData,
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueReadResult _keyValueReadResult)
				{
					if (onSuccess != null)
						onSuccess(
							(ClanOfTheCloud.CloudBuilderManager.IsoStringToDateTime(_keyValueReadResult.value))
							);
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion Looter
			#endregion PanelGame

			#region Dream
			/// <summary>
			/// Reads the contest's social dream count into currentContest.dreamValue, with empty
			/// text or KeyNotFound giving 0. No contest check runs here, so currentContest must
			/// already be set.
			/// </summary>
			public void GetSocialDreamProgress(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(OfflineModeManager.IsAnonymous())
                {
					if (onSuccess != null)
						onSuccess();
					return;
				}
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", AccountManager.ContestSocialDreamCountName,
				delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
				{
					if (!string.IsNullOrEmpty(_keyValueReadResult.value))
					{
						currentContest.dreamValue = int.Parse(_keyValueReadResult.value);
					}
					else
					{
						currentContest.dreamValue = 0;
					}
					if (onSuccess != null)
						onSuccess();
				},
				delegate(string _errorMessage)
				{
					if (_errorMessage == "KeyNotFound")
					{
						currentContest.dreamValue = 0;
						if (onSuccess != null)
							onSuccess(); 
					}
					else
					{
						onError(_errorMessage);
					}
				});
			}
			#endregion Dream

			#region WarningBooster
			/// <summary>
			/// Stores the games-played counter for the booster hint and mirrors it on done == 1;
			/// anonymous mode skips the write but reports success.
			/// </summary>
			public void SetGamesPlayedToShowBoosters(int _gamesPlayed, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(OfflineModeManager.IsAnonymous())
                {
					if (onSuccess != null)
						onSuccess();
					return;
				}
				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.gamesPlayedToShowBoosters, _gamesPlayed.ToString(),
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						userAccount.gamesPlayedToShowBoosters = _gamesPlayed;
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}
			#endregion WarningBooster

			/// <summary>
			/// Reads XP from the private store; the text must parse as an int. Anonymous mode
			/// returns 0 without a request.
			/// </summary>
			public void GetGameXP(SuccessIntDelegate onSuccess, ErrorDelegate onError)
			{
				if (OfflineModeManager.IsAnonymous())
				{
					if (onSuccess != null)
						onSuccess(0);
					return;
				}

				ClanOfTheCloud.CloudBuilder_User.KeyValueRead("private",
				                                              Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.gameXP,
				                                              delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueReadResult _keyValueReadResult)
				{
					onSuccess(int.Parse(_keyValueReadResult.value));
				},
				delegate(string _errorMessage)
				{
					if(_errorMessage == "KeyNotFound")
                    {
						//KeyNotFound means that the xp is at 0
						onSuccess(0);
					}
                    else
                    {
						onError(_errorMessage);
					}
				});
			}

			/// <summary>
			/// Writes XP as text and mirrors it locally on done == 1; anonymous mode skips the
			/// write and reports success.
			/// </summary>
			public void SetGameXP(int XPcount, SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if (OfflineModeManager.IsAnonymous())
				{
					if (onSuccess != null)
						onSuccess();
					return;
				}
				ClanOfTheCloud.CloudBuilder_User.KeyValueWrite("private",
				                                               Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.gameXP,
				                                               XPcount.ToString(),
				delegate(ClanOfTheCloud.CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult)
				{
					if (_keyValueWriteResult.done == 1)
					{
						userAccount.gameXP = XPcount;
						if (onSuccess != null)
							onSuccess();
					}
					else
					{
						onError(string.Format(LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcUserKeyValueWriteError), LocalizationManager.Get(Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcOperationFailed)));
					}
				},
				delegate(string _errorMessage)
				{
					onError(_errorMessage);
				});
			}


			#region Configs
			/// <summary>
			/// Returns one config value as text, loading configs first if needed; a missing key or
			/// unloaded configs goes to onError. Anonymous mode never loads configs, so this fails
			/// with Configs is null unless they were loaded earlier.
			/// </summary>
			public void GetConfigsKey(string _key, SuccessStringDelegate onSuccess, ErrorDelegate onError)
			{
				CheckConfigs(delegate()
				  {
					  if (configs != null)
					  {
						  if (configs.ContainsKey(_key))
						  {
							  onSuccess(configs[_key] + "");
						  }
						  else
						  {
							  onError("Key " + _key + " not found in configs");
						  }

					  }
					  else
					  {
						  onError("Configs is null");
					  }
				  },
				  onError);
			}

			/// <summary>
			/// Coalescing state for the configs read; configs caches the parsed dictionary once
			/// loaded.
			/// </summary>
			private bool checkConfigsPending = false;
			private ErrorDelegate OnCheckConfigsError;
			private SuccessDelegate OnCheckConfigsSuccess;

			private Dictionary<string, object> configs;

			/// <summary>
			/// Anonymous mode succeeds without loading. Cached configs succeed at once; otherwise
			/// callers join a pending read or start one.
			/// </summary>
			private void CheckConfigs(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				if(OfflineModeManager.IsAnonymous())
                {
					if (onSuccess != null)
						onSuccess();
					return;
				}

				if (configs != null)
				{
					onSuccess();
				}
				else if (checkConfigsPending)
				{
					OnCheckConfigsError += onError;
					OnCheckConfigsSuccess += onSuccess;
				}
				else
				{
					GetConfigs(onSuccess, onError);
				}
			}

			/// <summary>
			/// Reads the configs key, deserializes it into ConfigsKey and caches its dictionary
			/// before firing queued callers and then the initiating one.
			/// </summary>
			private void GetConfigs(SuccessDelegate onSuccess, ErrorDelegate onError)
			{
				checkConfigsPending = true;
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.configs,
				    delegate(ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
					{
						ClanOfTheCloud.CloudBuilder_Models.ConfigsKey configsKey = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Models.ConfigsKey>((string)_keyValueReadResult.value);
						configs = configsKey.ToDictionary();
						ExecuteCheckConfigsCallbacks(true);
						if (onSuccess != null)
							onSuccess();
					},
					delegate(string _errorMessage)
					{
						ExecuteCheckConfigsCallbacks(false);
						onError(_errorMessage);
					});
			}

			/// <summary>
			/// Same pattern as the other Execute*Callbacks methods: pending cleared, matching queue
			/// fired with errors receiving null, both queues emptied.
			/// </summary>
			private void ExecuteCheckConfigsCallbacks(bool _success)
			{
				checkConfigsPending = false;
				if (!_success && OnCheckConfigsError != null)
				{
					OnCheckConfigsError(null);
				}
				else if (_success && OnCheckConfigsSuccess != null)
				{
					OnCheckConfigsSuccess();
				}

				OnCheckConfigsError = null;
				OnCheckConfigsSuccess = null;
			}
			#endregion Configs

			#region ReviewMode
			/// <summary>
			/// Settings read from the game domain, holding a maximum version for Android and one
			/// for iOS.
			/// </summary>
			public ClanOfTheCloud.CloudBuilder_Objects.ReviewMode reviewMode;
			/// <summary>
			/// Loads the settings and reports IsInReviewMode; on a read error the previous settings
			/// stay and the same report is made.
			/// </summary>
			public void GetReviewMode(SuccessBoolDelegate onSuccess = null)
			{
				ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("com.ralverex.ralverex.YOUR_DOMAIN_ID", Singleton<ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.reviewMode,
				    delegate (ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult)
				    {
					    Singleton<AccountManager>.Instance.reviewMode = JsonMapper.ToObject<ClanOfTheCloud.CloudBuilder_Objects.ReviewMode>((string)_keyValueReadResult.value);
					    if (onSuccess != null)
						    onSuccess(Singleton<AccountManager>.Instance.IsInReviewMode);
				    },
				    delegate (string _errorMessage)
				    {
					    if (onSuccess != null)
						    onSuccess(Singleton<AccountManager>.Instance.IsInReviewMode);
				    });
			}

			/// <summary>
			/// True when the bundle version is above the platform's maximum, and any platform other
			/// than Android uses the iOS value. Example: version 2.1.0 against maximum 2.0.9
			/// compares 1 &gt; 0 at the second part, so the result is true. No settings means
			/// false.
			/// </summary>
			public bool IsInReviewMode
			{
				get
				{
					if (reviewMode == null)
					{
						return false;
					}
					string reviewVersionMax = Application.platform == RuntimePlatform.Android ? reviewMode.versionMaxAndroid : reviewMode.versionMaxIOS;
					string currentVersion = gameVersionParameters.bundleVersion;
					return CompareVersionStrings(currentVersion, reviewVersionMax) > 0;
				}
			}

			/// <summary>
			/// Numeric part-by-part comparison where missing or non-numeric parts count as 0, so
			/// 1.2 equals 1.2.0 and 1.10 ranks above 1.9. If either side is null,
			/// string.CompareOrdinal decides, which ranks null below any string.
			/// </summary>
			private static int CompareVersionStrings(string _a, string _b)
			{
				if (_a == null || _b == null)
					return string.CompareOrdinal(_a, _b);
				string[] a = _a.Split('.');
				string[] b = _b.Split('.');
				for (int i = 0; i < Mathf.Max(a.Length, b.Length); i++)
				{
					int va = 0;
					int vb = 0;
					if (i < a.Length)
						int.TryParse(a[i], out va);
					if (i < b.Length)
						int.TryParse(b[i], out vb);
					if (va != vb)
						return va.CompareTo(vb);
				}
				return 0;
			}
			#endregion ReviewMode

			/// <summary>
			/// Unity scene-load message: resets the booster failure flag and refreshes the
			/// IsInReviewMode settings.
			/// </summary>
			private void OnLevelWasLoaded()
			{
				PopupBoosterFailure.used = false;
				GetReviewMode();
			}
			#endregion Others
		}
	}
}
