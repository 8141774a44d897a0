/*
 * A singleton manager loads its CSV TextAssets into Localization and picks the active language:
 * the debug language when forced, otherwise the system language if a CSV knows it, otherwise the
 * default. OnEnable loads the files once, only on the singleton instance. Start fetches a remote
 * JSON table once the account is logged in, subscribing to the login event if needed, and
 * OnDestroy removes that subscription. Remote lookups read that table, returning a marked key or
 * the input text when an entry is absent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System;

namespace TELVOVIO.Engine
{
	using TELVOVIO.ClanOfTheCloud;
    using TELVOVIO.engine;

    [Manager]
	[ExecuteInEditMode]
	public class LocalizationManager : Singleton<LocalizationManager> 
	{
		[HideInInspector]
		public bool m_forceLang = false;

		[SerializeField]
		[HideInInspector]
		private string m_debugLanguage;

		[HideInInspector]
		[SerializeField]
		private int m_indexLang = -1;

		[HideInInspector]
		[SerializeField]
		private SystemLanguage m_defaultLang;

		[ReadOnly]
		public string m_systemLang;

		public List<TextAsset> m_localizationFiles = new List<TextAsset>();

		public List<string> m_knownLanguages = new List<string>();

		/// <summary>
		/// Not serialized, so each deserialized copy starts false and loads the files again in
		/// OnEnable.
		/// </summary>
		[NonSerialized]
		private bool m_filesLoaded = false;

		public void OnEnable()
		{
			// Because of ExecuteInEditMode this also runs in the editor. Only the singleton
			// instance loads, so duplicates do nothing.
			if (m_instance == this && !m_filesLoaded)
			{
				LoadLocalizationFile();
			}
		}

        public override void OnDestroy()
        {
            base.OnDestroy(); 

            // Only the instance could have subscribed in Start, so only it unsubscribes.
            if (m_instance == this)
            {
                if (AccountManager.Instance != null)
                {
                    EventDelegate.Remove(AccountManager.Instance.OnLoginComplete, LoadRemoteLocalization);
                }
            }
        }

        private void LoadLocalizationFile()
		{
			if (!m_filesLoaded)
			{
				if (m_localizationFiles.Count > 0)
				{
					// The flag is set only when files exist. With an empty list a later OnEnable
					// can still try again.
					m_filesLoaded = true;
					m_systemLang = Application.systemLanguage.ToString();

					UpdateCSVFiles ();
					
					if (m_forceLang == true)
					{
						LoadLanguage(DebugLanguage);
					}
					else
					{
						// The system language name must match a column name found by
						// UpdateCSVFiles. For example, "French" from Application.systemLanguage is
						// loaded only if a CSV lists it; otherwise the default's enum name is
						// used.
						if (m_knownLanguages.IndexOf(m_systemLang) != -1)
						{
							LoadLanguage(m_systemLang);
						}
						else
						{
							LoadLanguage(m_defaultLang.ToString());
						}
					}
				}
			}
		}

		public SystemLanguage DefaultLanguage
		{
			get { return m_defaultLang; }
			set { m_defaultLang = value; }
		}
		
		public int IndexLang
		{
			get { return m_indexLang; }
			set 
			{ 
				// Negative or out-of-range values are ignored. A valid index such as 2 also makes
				// DebugLanguage equal to knownLanguages[2].
				if (value >= 0 && Localization.knownLanguages != null && value < Localization.knownLanguages.Length)
				{ 
					m_indexLang = value;
					DebugLanguage = Localization.knownLanguages[m_indexLang];
				}
			}
		}

		public string DebugLanguage
		{
			get { return m_debugLanguage; }
			set { m_debugLanguage = value; }
		}

		private void LoadLanguage(string a_language)
		{
			Localization.language = a_language;
		}

        private void Start()
        {
            // If the user is already logged in, the table loads now; otherwise it loads on
            // OnLoginComplete.
            if (AccountManager.Instance != null)
            {
                if (AccountManager.Instance.IsLoggedIn)
                {
                    LoadRemoteLocalization();
                }
                else
                {
                    EventDelegate.Add(AccountManager.Instance.OnLoginComplete, LoadRemoteLocalization);
                }
            }
        }

		private LitJson.JsonData m_remoteLocalization = null;

        private void LoadRemoteLocalization()
        {
            if (OfflineModeManager.IsAnonymous() == false)
            {
                AccountManager.Instance.CheckCurrentContest(() =>
                {
                    // The key joins the current language name with the contest name. A null value
                    // keeps the previous table, and both error callbacks do nothing.
                    CloudBuilder_Game.KeyValueRead("YOUR_APP_ID", Language + AccountManager.ContestName, (_keyValueReadResult) =>
                    {
                        if (_keyValueReadResult.value != null)
                        {
                            m_remoteLocalization = LitJson.JsonMapper.ToObject((string)_keyValueReadResult.value);
                        }
                    }
                    , (_errorMessage) =>
                    {
                    });
                }
                , (a_errorMessage) =>
                {
                });
            }
        }

		public LitJson.JsonData GetAllRemoteLocalization()
		{
			return m_remoteLocalization;
		}

		public LitJson.JsonData SetRemoteLocalization(LitJson.JsonData data)
		{
			m_remoteLocalization = data;
			return m_remoteLocalization;
		}

		static internal ErrorDelegate OnGetRemoteLocalizationSucceededByKeyError;
		static internal ErrorDelegate OnGetRemoteLocalizationSucceededByValueError;
		public string GetRemoteLocalization(string a_key)
		{
			// A missing key or a non-string value yields "#" plus the key, e.g. "title" gives
			// "#title".
			if (m_remoteLocalization != null && m_remoteLocalization.Keys.Contains(a_key))
			{
				if (m_remoteLocalization[a_key].IsString)
				{
					return m_remoteLocalization[a_key].ToString();
				}
			}

			return "#" + a_key;
		}

		public string GetRemoteKey(string a_text)
		{
			// This first confirms that some value equals the text, then scans the keys and returns
			// the first one whose value's string matches. Otherwise the text comes back unchanged.
			if (m_remoteLocalization != null && System.Linq.Enumerable.Contains(System.Linq.Enumerable.Cast<LitJson.JsonData>(((System.Collections.IDictionary)m_remoteLocalization).Values), a_text))
			{
				foreach (string item in m_remoteLocalization.Keys)
				{
					if (m_remoteLocalization[item].ToString() == a_text)
					{
						return item;                        
					}
				}
			}

			return a_text;
		}

		public string Language
		{
			get { return Localization.language; }
		}

		public string LanguageCode
		{
			// Language must be a SystemLanguage enum name, or Enum.Parse throws.
			get { return GetLanguageCode((SystemLanguage)Enum.Parse(typeof(SystemLanguage),Singleton<LocalizationManager>.Instance.Language)); }
		}

		public static string GetLanguageCode(SystemLanguage a_language)
		{
			CultureInfo currentCulture = CultureInfoWrapper.GetCurrentCulture(a_language);
			// For example, Norwegian maps to "nb-NO", which gives "nb".
			return currentCulture.TwoLetterISOLanguageName;
		}
		
		public bool HasKey(string a_key)
		{
			return Localization.Exists(a_key);
		}

		public static string Get(string a_key)
		{
            return Localization.Get(a_key);
		}

		public static bool Exists(string a_key)
		{
            return Localization.Exists(a_key);
		}

		public void UpdateCSVFiles()
		{
			for (int i = 0; i < m_localizationFiles.Count; ++i)
			{
				if (m_localizationFiles[i] != null)
				{
					// The flag depends on list position: index 0 gets false and every later index
					// gets true, even when entry 0 is null.
					Localization.LoadCSV(m_localizationFiles[i], i != 0);
				}
			}
			
			m_knownLanguages = Localization.knownLanguages.ToList(); 
		}

		public void AllLanguages()
		{
			string[] languageNames = Enum.GetNames(typeof(SystemLanguage));
			foreach(string languageName in languageNames)
			{
			}
		}

		public void AllAvailableLanguages()
		{
			foreach (string language in Localization.knownLanguages)
			{

			}
		}
	}
}
