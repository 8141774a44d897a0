/*
 * Configures the anti-cheat library and reacts to what it reports. Awake installs a crypto key for
 * each obscured type and for ObscuredPrefs, then sets the prefs options and handlers and forces
 * device-lock init; Start begins memory and speed-hack detection. Each handler sends a log cheat
 * if LogRequestManager exists and may delete the saved autologin and email prefs or mark the
 * player as cheated. It then asks AccountManager for the server time; with that time it sends
 * error data and, for a logged-in online player, stores a cheat property.
 * AlteredOrForeignPlayerPrefs and PlayerHasCheated expose the resulting flags.
 */
using UnityEngine;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVOVIO.Engine;
using System;
using TELVOVIO.ClanOfTheCloud;

namespace TELVOVIO.Engine
{
	[ManagerAttribute]
	public class AntiCheatManager : Singleton<AntiCheatManager> 
	{
		/// <summary>
		/// Each key defaults to its own field name, and the handlers look up the plain message
		/// keys, not the title or action ones, for their error data.
		/// </summary>
		[Serializable]
		public class LocalizationKeys
		{
			[LocalizationKey]
			public string ActCheatTitle = "ActCheatTitle";
			[LocalizationKey]
			public string ActCheat = "ActCheat";
			[LocalizationKey]
			public string ActSaveAlterationTitle = "ActSaveAlterationTitle";
			[LocalizationKey]
			public string ActSaveAlteration = "ActSaveAlteration";
			[LocalizationKey]
			public string ActSaveAlterationAction = "ActSaveAlterationAction";
			[LocalizationKey]
			public string ActForeignSaveTitle = "ActForeignSaveTitle";
			[LocalizationKey]
			public string ActForeignSave = "ActForeignSave";
			[LocalizationKey]
			public string ActForeignSaveAction = "ActForeignSaveAction";
			[LocalizationKey]
			public string ActMemoryAlterationTitle = "ActMemoryAlterationTitle";
			[LocalizationKey]
			public string ActMemoryAlteration = "ActMemoryAlteration";
			[LocalizationKey]
			public string ActMemoryAlterationAction = "ActMemoryAlterationAction";
			[LocalizationKey]
			public string ActSpeedHackTitle = "ActSpeedHackTitle";
			[LocalizationKey]
			public string ActSpeedHack = "ActSpeedHack";
			[LocalizationKey]
			public string ActSpeedHackAction = "ActSpeedHackAction";
		}

		/// <summary>
		/// These values are copied onto ObscuredPrefs in DefineObscuredPrefsParameters, which only
		/// Awake calls, so edits made after Awake do not reach the library.
		/// </summary>
		public ObscuredPrefs.DeviceLockLevel obscuredPrefsDeviceLockLevel = ObscuredPrefs.DeviceLockLevel.Strict;
		public ObscuredBool obscuredPrefsPreservePlayerPrefs = false;
		public ObscuredBool obscuredPrefsUnobscuredMode = false;
		public ObscuredBool obscuredPrefsReadForeignSaves = false;
		public ObscuredBool obscuredPrefsEmergencyMode = false;
		/// <summary>
		/// When true, the prefs handlers delete the saved autologin and email prefs through
		/// AccountManager.
		/// </summary>
		public ObscuredBool deleteAutologinOnAlteration = true;
		public ObscuredBool deleteAutologinOnForeignSaves = true;
		/// <summary>
		/// When true, memory and speed-hack detections set playerHasCheated.
		/// </summary>
		public ObscuredBool punishPlayerOnTypesCheating = true;
		public ObscuredBool punishPlayerOnSpeedCheating = true;
		public LocalizationKeys localizationKeys = new LocalizationKeys();

		// --------------------------------
		// CRYPTO KEYS
		// ANTICHEAT detection system
		// --------------------------------

		byte boolCryptoKey = 120;
		byte byteCryptoKey = 204;
		char charCryptoKey = 'J';
		
		long decimalCryptoKey = 5132848468L;
		long doubleCryptoKey = -9131648521L;
		int floatCryptoKey = -313458;
		int intCryptoKey = 846726;
		long longCryptoKey = 4316445778L;

        // PlayerPrefs Key
		string prefsCryptoKey = "PREFS_CRYPTO_KEY_PLACEHOLDER";
		
		int quaternionCryptoKey = -897457;
		sbyte sbyteCryptoKey = 42;
		short shortCryptoKey = 666;
		
		string stringCryptoKey = "STRING_CRYPTO_KEY_PLACEHOLDER";
		uint uintCryptoKey = 998576;
		ulong ulongCryptoKey = 15434789852;
		ushort ushortCryptoKey = 220;
		
		int vector2CryptoKey = 645685;
		int vector3CryptoKey = 773625;

		// --------------------------------

		private ObscuredBool alteredOrForeignPlayerPrefs = false;
		/// <summary>
		/// Nothing in this class sets this flag or alteredOrForeignPlayerPrefs back to false, so
		/// once set they stay set for the life of the instance.
		/// </summary>
		private ObscuredBool playerHasCheated = false;
		
		/// <summary>
		/// ObscuredBool converts implicitly to bool, so callers get plain values.
		/// </summary>
		public bool AlteredOrForeignPlayerPrefs { get {return alteredOrForeignPlayerPrefs; } }
		public bool PlayerHasCheated { get {return playerHasCheated;} }

		protected override void Awake()
		{
			// The keys are installed before the prefs options, so the ObscuredPrefs key is in
			// place before ForceLockToDeviceInit runs.
			base.Awake();
			SetNewCryptoKeys();
			DefineObscuredPrefsParameters();
		}
		
		/// <summary>
		/// Each key field is handed to its matching obscured type with one call per type, so a new
		/// key field only takes effect once it is called here.
		/// </summary>
		void SetNewCryptoKeys()
		{
			ObscuredBool.SetNewCryptoKey(boolCryptoKey);
			ObscuredByte.SetNewCryptoKey(byteCryptoKey);
			ObscuredChar.SetNewCryptoKey(charCryptoKey);
			ObscuredDecimal.SetNewCryptoKey(decimalCryptoKey);
			ObscuredDouble.SetNewCryptoKey(doubleCryptoKey);
			ObscuredFloat.SetNewCryptoKey(floatCryptoKey);
			ObscuredInt.SetNewCryptoKey(intCryptoKey);
			ObscuredLong.SetNewCryptoKey(longCryptoKey);
			ObscuredPrefs.SetNewCryptoKey(prefsCryptoKey);
			ObscuredQuaternion.SetNewCryptoKey(quaternionCryptoKey);
			ObscuredSByte.SetNewCryptoKey(sbyteCryptoKey);
			ObscuredShort.SetNewCryptoKey(shortCryptoKey);
			ObscuredString.SetNewCryptoKey(stringCryptoKey);
			ObscuredUInt.SetNewCryptoKey(uintCryptoKey);
			ObscuredULong.SetNewCryptoKey(ulongCryptoKey);
			ObscuredUShort.SetNewCryptoKey(ushortCryptoKey);
			ObscuredVector2.SetNewCryptoKey(vector2CryptoKey);
			ObscuredVector3.SetNewCryptoKey(vector3CryptoKey);
		}
		
		void DefineObscuredPrefsParameters()
		{
			ObscuredPrefs.lockToDevice = obscuredPrefsDeviceLockLevel;
			ObscuredPrefs.preservePlayerPrefs = obscuredPrefsPreservePlayerPrefs;
			ObscuredPrefs.readForeignSaves = obscuredPrefsReadForeignSaves;
			ObscuredPrefs.emergencyMode = obscuredPrefsEmergencyMode;
			
			// Registering these two handlers routes the alteration and foreign-save findings from
			// ObscuredPrefs to the methods below.
			ObscuredPrefs.onAlterationDetected = OnObscuredPrefsAlterationDetected;
			ObscuredPrefs.onPossibleForeignSavesDetected = OnObscuredPrefsPossibleForeignSavesDetected;

			ObscuredPrefs.ForceLockToDeviceInit();
		}

		// FORCE DEVICE ID FOR ANTI ANDROID REFORMAT
		public void ForceObscuredPrefsDeviceID(string _newDeviceID)
		{
			ObscuredPrefs.ForceDeviceID(_newDeviceID);
		}
		
		void Start()
		{
			// Detection starts in Start, after Awake on this object has installed the keys and the
			// prefs settings.
			StartDetection();
		}
		
		public void OnObscuredPrefsAlterationDetected()
		{
            string logString = "[ACT] Possible ObscuredPrefs cheating detected";

            if (Singleton<LogRequestManager>.Instance != null)
            {
                Singleton<LogRequestManager>.Instance.SendLogCheat("Save Alteration");
            }
            
            if (deleteAutologinOnAlteration)
			{
				Singleton<AccountManager>.Instance.DeleteAutologinPlayerPrefs();
				Singleton<AccountManager>.Instance.DeleteEmailPlayerPrefs();
				logString += " ; Removing autologin and email playerPrefs...";
			}

			// alteredOrForeignPlayerPrefs turns true only inside the ServerTime callbacks, on
			// success and on error alike, so it reads false until AccountManager answers.
			Singleton<AccountManager>.Instance.ServerTime((DateTime _serverTime)=> {
				alteredOrForeignPlayerPrefs = true;
				
				// SEND W/ ERROR HANDLER CONTEXT INFO
				ErrorHandler.AddErrorData("errmsg", LocalizationManager.Get(localizationKeys.ActSaveAlteration));
				// The localized message is attached to the error data under "errmsg" and sent at
				// once.
				ErrorHandler.SendCurrentErrorData();
					
				// SEND CHEAT OVER THE CLOUD
				if(Singleton<AccountManager>.Instance.IsLoggedIn && !TELVOVIO.Engine.OfflineModeManager.IsOffline()){
					// The cheat property is only stored for a logged-in, online player, and its
					// success and error callbacks do nothing.
					Singleton<AccountManager>.Instance.AddCheatDetectionProperty(
							_serverTime,
							Singleton<AccountManager>.Instance.gameVersionParameters.tinyProductName,
							CloudBuilderManager.eCheatTypeTinyJson.OPA,
							CloudBuilderManager.eCheatSeverityTinyJson.MN,
							()=>{ 
						}, 
							(string _errorMessage)=>{
							// ON ERROR, NOTHING
						}
						);
				}
			}, (string _errorMessage)=>{
				// A failed server time request still marks the prefs as altered; only the error
				// data and the cloud report are skipped.
				alteredOrForeignPlayerPrefs = true;

			});
		}
		
		public void OnObscuredPrefsPossibleForeignSavesDetected()
		{
			string logString = "[ACT] Possible use of ObscuredPrefs coming from another device";
			
			if (deleteAutologinOnForeignSaves)
			{
				Singleton<AccountManager>.Instance.DeleteAutologinPlayerPrefs();
				Singleton<AccountManager>.Instance.DeleteEmailPlayerPrefs();
				logString += " ; Removing autologin and email playerPrefs...";
			}

            if (Singleton<LogRequestManager>.Instance != null)
            {
                Singleton<LogRequestManager>.Instance.SendLogCheat("Foreign Save");
            }

            // This follows the same flow as the alteration handler, with the ActForeignSave
            // message and cheat type OPFS.
            Singleton<AccountManager>.Instance.ServerTime((DateTime _serverTime)=> {
				alteredOrForeignPlayerPrefs = true;
				
				// SEND W/ ERROR HANDLER CONTEXT INFO
				ErrorHandler.AddErrorData("errmsg", LocalizationManager.Get(localizationKeys.ActForeignSave));
				ErrorHandler.SendCurrentErrorData();
					
				// SEND CHEAT OVER THE CLOUD
				if(Singleton<AccountManager>.Instance.IsLoggedIn && !TELVOVIO.Engine.OfflineModeManager.IsOffline()){
					Singleton<AccountManager>.Instance.AddCheatDetectionProperty(
						_serverTime,
						Singleton<AccountManager>.Instance.gameVersionParameters.tinyProductName,
						CloudBuilderManager.eCheatTypeTinyJson.OPFS,
						CloudBuilderManager.eCheatSeverityTinyJson.MN,
						()=>{ 
					}, 
						(string _errorMessage)=>{
						// ON ERROR, NOTHING
					}
					);
				}
			}, (string _errorMessage)=>{
				alteredOrForeignPlayerPrefs = true;
				
			});
		}
		
		private void OnObscuredTypesCheatingDetected()
		{
			string logString = "[ACT] Obscured type cheating detected";
			
			// The punishment is the playerHasCheated flag, set right away before the server time
			// request.
			if (punishPlayerOnTypesCheating)
			{
				playerHasCheated = true;
				logString += " ; Player won't score nor get dorrolixCrystals...";
			}

            if (Singleton<LogRequestManager>.Instance != null)
            {
                Singleton<LogRequestManager>.Instance.SendLogCheat("Memory Alteration");
            }

            // Unlike the prefs handlers, a ServerTime error here changes nothing, and no flag is
            // set inside either callback.
            Singleton<AccountManager>.Instance.ServerTime((DateTime _serverTime)=> {
				// SEND W/ ERROR HANDLER CONTEXT INFO
				ErrorHandler.AddErrorData("errmsg", LocalizationManager.Get(localizationKeys.ActMemoryAlteration));
				ErrorHandler.SendCurrentErrorData();
					
				// SEND CHEAT OVER THE CLOUD
				if(Singleton<AccountManager>.Instance.IsLoggedIn && !TELVOVIO.Engine.OfflineModeManager.IsOffline()){
					Singleton<AccountManager>.Instance.AddCheatDetectionProperty(
							_serverTime,
							Singleton<AccountManager>.Instance.gameVersionParameters.tinyProductName,
							CloudBuilderManager.eCheatTypeTinyJson.OTA,
							CloudBuilderManager.eCheatSeverityTinyJson.CT,
							()=>{ 
						}, 
							(string _errorMessage)=>{
							// ON ERROR, NOTHING
						}
					);
				}
			}, (string _errorMessage)=>{
				
			});
		}

		private void OnSpeedHackDetected()
		{
			string logString = "[ACT] Speed hack detected";
			
			if (punishPlayerOnSpeedCheating)
			{
				// The speed-hack punishment mirrors the memory case and is gated by
				// punishPlayerOnSpeedCheating.
				playerHasCheated = true;
				logString += " ; Player won't score nor get dorrolixCrystals...";
			}

            if (Singleton<LogRequestManager>.Instance != null)
            {
                Singleton<LogRequestManager>.Instance.SendLogCheat("Speed Hack");
            }

            // Server-side reporting matches the memory handler, with the ActSpeedHack message and
            // cheat type SH.
            Singleton<AccountManager>.Instance.ServerTime((DateTime _serverTime)=> {
				// SEND W/ ERROR HANDLER CONTEXT INFO
				ErrorHandler.AddErrorData("errmsg", LocalizationManager.Get(localizationKeys.ActSpeedHack));
				ErrorHandler.SendCurrentErrorData();
					
				// SEND CHEAT OVER THE CLOUD
				if(Singleton<AccountManager>.Instance.IsLoggedIn && !TELVOVIO.Engine.OfflineModeManager.IsOffline()){
					Singleton<AccountManager>.Instance.AddCheatDetectionProperty(
							_serverTime,
							Singleton<AccountManager>.Instance.gameVersionParameters.tinyProductName,
							CloudBuilderManager.eCheatTypeTinyJson.SH,
							CloudBuilderManager.eCheatSeverityTinyJson.CT,
							()=>{ 
						}, 
							(string _errorMessage)=>{
							// ON ERROR, NOTHING
						}
					);
				}
			}, (string _errorMessage)=>{
				
			});
		}

		public void StartDetection()
		{
			// StartDetection registers the two handlers with their detectors, and StopDetection
			// stops both detectors together.
			ObscuredCheatingDetector.StartDetection(OnObscuredTypesCheatingDetected);
			SpeedHackDetector.StartDetection(OnSpeedHackDetected);
		}
		
		public void StopDetection()
		{
			ObscuredCheatingDetector.StopDetection();
			SpeedHackDetector.StopDetection();
		}
	}
}
