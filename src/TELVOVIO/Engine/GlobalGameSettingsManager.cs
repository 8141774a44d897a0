/*
 * Holds the music, sound-effect and booster-description settings in a singleton. Start loads them
 * from ObscuredPrefs, and SaveSettings writes them back. The settings popup edits the public
 * fields directly and calls SaveSettings when leaving its options panel. Toggle opens that popup.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine
{
    [Manager]
	public class GlobalGameSettingsManager : Singleton<GlobalGameSettingsManager>
	{
		#region Manager Interface
        [Serializable]
        public class SettingKeys
		{
			public string EnableMusic = "EnableMusic";
			public string EnableSoundEffects = "EnableSoundEffects";
			public string DisplayBoosterDescription = "DisplayBoosterDescription";
		}
		public static SettingKeys settingKeys = new SettingKeys();

		static public void Toggle()
		{
			GlobalGameSettingsEventCatcher.Toggle();
		}

		#endregion

		#region Public
		public bool m_displayBoosterDescription = false;
		public bool m_enableMusic = true;
		public bool m_enableSoundEffects = true;
		public bool m_startMenuWithShop = false;
		public bool m_hasPlayed = false;
		#endregion

		#region Unity API
		private void Start()
		{
			LoadSettings();
			// The shop flag always starts off, whatever value the scene held.
			m_startMenuWithShop = false;
		}
		#endregion

		#region Public API

		public void LoadSettings()
		{
			m_enableMusic = ObscuredPrefs.GetBool(settingKeys.EnableMusic, true);
			m_enableSoundEffects = ObscuredPrefs.GetBool(settingKeys.EnableSoundEffects, true);
			// Booster descriptions default to on when nothing is stored, unlike the field's false
			// initial value.
			m_displayBoosterDescription = ObscuredPrefs.GetBool(settingKeys.DisplayBoosterDescription, true);

            if (AudioSourceManager.Instance)
            {
                // Only the sound-effect setting drives the mute flag; music does not.
                AudioSourceManager.Instance.mute = !m_enableSoundEffects ;
            }
        }

		public void SaveSettings()
		{
			ObscuredPrefs.SetBool(settingKeys.EnableMusic, m_enableMusic);
			ObscuredPrefs.SetBool(settingKeys.EnableSoundEffects, m_enableSoundEffects);
			ObscuredPrefs.SetBool(settingKeys.DisplayBoosterDescription, m_displayBoosterDescription);
			ObscuredPrefs.Save();
		}

        public void SetDisplayBoosterDescription(bool value)
        {
            // Unlike SaveSettings, this writes one key and does not call ObscuredPrefs.Save.
            ObscuredPrefs.SetBool(settingKeys.DisplayBoosterDescription, value);
            m_displayBoosterDescription = value;
        }

		#endregion
	}
}
