// Stand-in for the CodeStage AntiCheat plugin's ObscuredPrefs: the keys are kept in PlayerPrefs as
// they are (nothing is encrypted or locked to the device), so no alteration or foreign save is ever
// detected; the callbacks are only kept.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		public enum DeviceLockLevel { None, Strict }

		public static DeviceLockLevel lockToDevice;
		public static bool preservePlayerPrefs;
		public static bool readForeignSaves;
		public static bool emergencyMode;
		public static Action onAlterationDetected;
		public static Action onPossibleForeignSavesDetected;

		public static void SetNewCryptoKey(string key) {}
		public static void ForceLockToDeviceInit() {}
		public static void ForceDeviceID(string deviceID) {}

		public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
		public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
		public static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0; }
		public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public static void Save() { PlayerPrefs.Save(); }
	}
}
