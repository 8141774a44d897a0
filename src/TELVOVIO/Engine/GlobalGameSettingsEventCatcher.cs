/*
 * Runs the settings popup from one instance, created from a resource on the first Toggle. The
 * instance fills a fresh generic action box and swaps its content between the main, options, help
 * and terms panels. The popup's confirm button is rewired for each panel. Its original handlers
 * are saved on the first main-menu visit after each opening and restored on every return. The
 * options and help panels point the button back to the main menu and carry over any PlaySound
 * handler. Toggle handlers sync sound, music and booster description with
 * GlobalGameSettingsManager, and web links open through AccountManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.Engine
{
    public class GlobalGameSettingsEventCatcher : BaseMonoBehaviour
	{
		/// <summary>
		/// Set once by Toggle; instance methods reach the current popup through it.
		/// </summary>
		private static GlobalGameSettingsEventCatcher m_instance;

        public UIWidget m_mainMenu;
        public UIWidget m_optionMenu;
        public UIWidget m_defaultHelpMenu;
        public UIWidget m_TosAndPpMenu;
        [HideInInspector] public UIWidget m_helpMenu;
        /// <summary>
        /// The confirm button's original handlers, reset by OnInit and captured on the next
        /// GoToMainMenu.
        /// </summary>
        [HideInInspector] public List<EventDelegate> m_savedQuitDelegate;

        [HideInInspector]
        public UIButton m_validButton;

        [Serializable]
        public class LocalizationKeys
		{
			[LocalizationKey] public string Ok = "Ok";
			[LocalizationKey] public string Back = "Back";
            [LocalizationKey] public string PopupExitToWebsite = "PopupExitToWebsite";
            [LocalizationKey] public string PopupExitClanOfTheCloudWebsite = "PopupExitClanOfTheCloudWebsite";
        }
		public LocalizationKeys localizationKeys = new LocalizationKeys();

        /// <summary>
        /// Cleared each time the options panel opens, so the first callback from each toggle loads
        /// the stored setting into it instead of writing the toggle's state to the manager.
        /// </summary>
        private bool m_soundInitialized = false;
        private bool m_musicInitialized = false;
        private bool m_displayBoosterDescriptionInitialized = false;

        public PopUp m_mainPopup;

        // static link to current page to handle confirmation before display
        private static AccountManager.eRalverexUrls m_currentURL;

		static public void Toggle()
		{
			if (m_instance == null)
			{
				GameObject prefab = ResourcesManager.Load("GlobalGameSettingsEventCatcher") as GameObject;
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				m_instance = go.GetComponent<GlobalGameSettingsEventCatcher>();
			}

			m_instance.OnToggle();
		}

        public void OnToggle()
		{
            // Each opening builds a new empty action box; the panel widgets are swapped into it
            // afterwards.
            m_instance.m_mainPopup = PopUpTools.CreateActionBox("", "", null, "", null);
            m_instance.OnInit();
            m_instance.GoToMainMenu();
		}

        private void OnInit()
        {
            // used to manage closing of the popup
            m_savedQuitDelegate = null;
            m_validButton = m_instance.m_mainPopup.m_validButton.GetComponent<UIButton>();

            TutorialScreenParameters param = TutorialScreenParameters.Get();
            // A game-specific short help widget replaces the help panel. While m_helpMenu is null,
            // GoToHelpMenu falls back to m_defaultHelpMenu.
            if (param.m_shortHelpWidget)
            {
                m_helpMenu = param.m_shortHelpWidget;
            }
        }

        public void GoToMainMenu()
        {
            // Removes the back-key binding pushed by the options or help panel.
            AndroidKeysManager.RemoveMethod(GoToMainMenu);

            // simply swap its content
            m_instance.m_mainPopup.SwitchContent(m_instance.m_mainMenu, true);

            // reset ok button action
            if (m_instance.m_savedQuitDelegate == null)
            {
                // Keeps a reference to the list itself. The submenus assign new lists to onClick,
                // so the saved list stays unchanged for later restores.
                m_instance.m_savedQuitDelegate = m_validButton.onClick;
            }
            else
            {
                // restore initial methods       
                m_instance.m_validButton.onClick = m_instance.m_savedQuitDelegate;
            }

            PopUpTools.SetValidText(m_instance.m_mainPopup, LocalizationManager.Get(localizationKeys.Ok));
        }

        public void GoToOptionsMenu()
        {
            AndroidKeysManager.PushMethod(GoToMainMenu, true);

            m_soundInitialized = false;
            m_musicInitialized = false;
            m_displayBoosterDescriptionInitialized = false;

            m_instance.m_mainPopup.SwitchContent(m_instance.m_optionMenu, true);
            
            // save previous actions
            EventDelegate oldDelegate = null;
            // Rebuilds the handler named PlaySound from its target and method name, so the click
            // sound survives the rewiring; the last match wins.
            for (int i = 0; i < m_instance.m_savedQuitDelegate.Count; i++)
            {
                if (m_instance.m_savedQuitDelegate[i].methodName == "PlaySound")
                {
                    oldDelegate = new EventDelegate(m_instance.m_savedQuitDelegate[i].target, m_instance.m_savedQuitDelegate[i].methodName);
                }
            }

            // Back returns to the main menu, saves the settings and then plays the click sound.
            // GoToMainMenu restores the original handlers before the next click.
            m_validButton.onClick = new List<EventDelegate>() { new EventDelegate(GoToMainMenu), new EventDelegate(GlobalGameSettingsManager.Instance.SaveSettings), oldDelegate };

            PopUpTools.SetValidText(m_instance.m_mainPopup, LocalizationManager.Get(localizationKeys.Back));
        }

        public void GoToHelpMenu()
        {
            // Same back-key binding as the options panel, undone by GoToMainMenu.
            AndroidKeysManager.PushMethod(GoToMainMenu, true);

            if (m_instance.m_helpMenu != null)
            {
                m_instance.m_mainPopup.SwitchContent(m_instance.m_helpMenu, true);
            }
            else
            {
                m_instance.m_mainPopup.SwitchContent(m_instance.m_defaultHelpMenu, true);
            }

            // analytics
            if (LogRequestManager.Instance != null)
            {
                LogRequestManager.Instance.SendLogPanelOpen("Help Panel (MenuScene)");
            }

            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.OpenPageEvents("Help Panel (MenuScene)");
            }

            // save previous actions
            EventDelegate oldDelegate = null;
            for (int i = 0; i < m_instance.m_savedQuitDelegate.Count; i++)
            {
                if (m_instance.m_savedQuitDelegate[i].methodName == "PlaySound")
                {
                    oldDelegate = new EventDelegate(m_instance.m_savedQuitDelegate[i].target, m_instance.m_savedQuitDelegate[i].methodName);
                }
            }
            // Unlike the options panel, Back here does not save settings.
            m_validButton.onClick = new List<EventDelegate>() { new EventDelegate(GoToMainMenu), oldDelegate };
            PopUpTools.SetValidText(m_instance.m_mainPopup, LocalizationManager.Get(localizationKeys.Back));
        }

        public void GoToOrShowTermsOfService()
        {
            m_currentURL = AccountManager.eRalverexUrls.RalverexCGU;
            ShowWebpage();
        }

        public void GoToTutorial()
        {            
            AndroidKeysManager.PushMethod(CloseTutorial, true);

            // analytics
            if (LogRequestManager.Instance)
            {
                LogRequestManager.Instance.SendLogPanelOpen("Tutorial (MenuScene)");
            }

            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.OpenPageEvents("Tutorial (MenuScene)");
            }
            m_instance.m_mainPopup.Close();
            // The settings popup is closed first; OnToggle is handed to ShowTutorial, and calling
            // it rebuilds the popup from scratch.
            TutorialScreenActions.ShowTutorial(null, this.OnToggle, true);
        }

        public void CloseTutorial()
        {
            TutorialScreenActions.CloseTutorial();
        }

		public void ToggleSoundsEffects(UIToggle pToggle)
		{
            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.SettingsChanged("Sound Effect", pToggle.value);
            }

            if (LogRequestManager.Instance != null)
            {
                string logMessage = "Sound Effect : ";
                if (pToggle.value)
                {
                    LogRequestManager.Instance.SendLogSound(logMessage + "true");
                }
                else
                {
                    LogRequestManager.Instance.SendLogSound(logMessage + "false");
                }
            }

            // The first call after the options panel opens is treated as setup: it pushes the
            // stored setting into the toggle instead of storing the toggle's value.
            if (m_soundInitialized)
                GlobalGameSettingsManager.Instance.m_enableSoundEffects = pToggle.value;
            else
            {
                pToggle.value = GlobalGameSettingsManager.Instance.m_enableSoundEffects;
                m_soundInitialized = true;
            }

            // Mute follows the final toggle value, whichever branch set it.
            if (AudioSourceManager.Instance)
            {
                AudioSourceManager.Instance.mute = !pToggle.value;
            }
        }

		public void ToggleMusic(UIToggle pToggle)
		{
            if (AnalyticsManager.Instance != null)
            {
                AnalyticsManager.Instance.SettingsChanged("Music", pToggle.value);
            }

            if (LogRequestManager.Instance != null)
            {
                string logMessage = "Music : ";
                if (pToggle.value)
                {
                    LogRequestManager.Instance.SendLogSound(logMessage + "true");
                }
                else
                {
                    LogRequestManager.Instance.SendLogSound(logMessage + "false");
                }
            }

            // Music follows the same first-call rule as sound effects but changes nothing else
            // here.
            if (m_musicInitialized)
                GlobalGameSettingsManager.Instance.m_enableMusic = pToggle.value;
            else
            {
                pToggle.value = GlobalGameSettingsManager.Instance.m_enableMusic;
                m_musicInitialized = true;
            }
        }

        public void ToggleDisplayBoosterDescription(UIToggle pToggle)
        {
            // Same first-call rule; the value is stored only when SaveSettings runs.
            if (m_displayBoosterDescriptionInitialized)
            {
                GlobalGameSettingsManager.Instance.m_displayBoosterDescription = pToggle.value;
            }
            else
            {
                pToggle.value = GlobalGameSettingsManager.Instance.m_displayBoosterDescription;
                m_displayBoosterDescriptionInitialized = true;
            }
        }

        public void ShowTermsOfServices()
        {
            m_currentURL = AccountManager.eRalverexUrls.TermsOfService;
            ShowWebpage();
        }

        public void ShowPrivacyPolicy()
        {
            m_currentURL = AccountManager.eRalverexUrls.PrivacyPolicy;
            ShowWebpage();
        }

        private void ShowWebpage()
        {
            DisplayCurrentURL();
        }

        public void DisplayCurrentURL()
        {
            Singleton<AccountManager>.Instance.OpenUrl(m_currentURL);
        }

        /// <summary>
        /// Runs from the No button of the confirmation box and reopens the settings popup at its
        /// main menu.
        /// </summary>
        public void CancelDisplayCurrentURL()
        {
            // restore option menu
            m_instance.OnToggle();
        }

        public void ShowClanOfTheCloud()
        {
            m_currentURL = AccountManager.eRalverexUrls.ClanOfTheCloud;

            List<EventDelegate> onValid = new List<EventDelegate>() { { new EventDelegate(DisplayCurrentURL) } };
            List<EventDelegate> onClose = new List<EventDelegate>() { { new EventDelegate(CancelDisplayCurrentURL) } };

            // The Yes/No box is created from the popup's close actions, so it appears after the
            // settings popup closes. Yes opens the stored URL, and No reopens the settings.
            m_instance.m_mainPopup.m_onCloseActions.Add(new EventDelegate(() =>
            {
                PopUpTools.CreateYesNoBox(LocalizationManager.Get(localizationKeys.PopupExitClanOfTheCloudWebsite), onValid, onClose);

            }));
            m_instance.m_mainPopup.Close(); 
           
        }
    }
}
