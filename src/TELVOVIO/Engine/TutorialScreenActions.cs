/*
 * Decides whether to show the tutorial and builds it under the unified UI root from a
 * TutorialScreenParameters asset. A per-player flag in ObscuredPrefs, keyed by gamer ID plus the
 * asset's key, defaults to showing. DisableTutorial turns that flag off, and the Ralverex tutorial
 * turns its own flag off right after being shown. Orientation picks the prefab, texts are
 * localized, each content entry becomes a page, and the validate button closes the popup and runs
 * the caller's finish callback. When the asset is missing or the tutorial is skipped, the finish
 * callback runs at once.
 */
using TELVOVIO.Engine;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO.Engine
{
    /// <summary>
    /// This screen create a tutorial screen to help the player when the game starts. Give here a link towards your tutorial prefab. It will instantiate the prefab on screen.
    /// </summary>
    public class TutorialScreenActions
    {
        /// <summary>
        /// Initializable Tutorial Popup
        /// </summary>
        private static TutorialPopup tutorialPopup;

        /// <summary>
        /// True if a tutorial is already showing
        /// </summary>
        public static bool isTutorialShowing = false;

        /// <summary>
        /// Localization keys for all displayed texts.
        /// </summary>
        public static LocalizationKeys localizationKeys = new LocalizationKeys();

        /// <summary>
        /// Disable Tutorial
        /// </summary>
        public static void DisableTutorial()
        {
            // Stores false under the same gamer ID plus key, joined without a separator, that
            // ShowThisTutorialParameters reads, so later non-forced calls skip the tutorial.
            TutorialScreenParameters m_parameters = Resources.Load(TutorialScreenParameters.path) as TutorialScreenParameters;
            ObscuredPrefs.SetBool(Singleton<AccountManager>.Instance.userAccount.gamerID + m_parameters.m_playerPrefKey, false);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Terminates the tutorial.
        /// </summary>
        private static void TerminateTutorial(string pErrorMessage, EventDelegate.Callback pOnFinished)
        {
            //end action immediately
            if (pOnFinished != null)
            {
                // The error message is not used: only the finish callback runs, and nothing
                // happens when that callback is null.
                pOnFinished();
            }
        }

        /// <summary>
        /// Show the Ralverex Tutorial
        /// </summary>
        /// <param name="pOnFinished">On finished.</param>
        public static void ShowRalverexTutorial(EventDelegate.Callback pOnFinished)
        {
            // Loads a separate parameter asset, so this tutorial has its own content and its own
            // flag key.
            TutorialScreenParameters m_parameters = Resources.Load("Tutorial/TutorialRalverexScreenParameters") as TutorialScreenParameters;

            if (m_parameters == null)
            {
                TerminateTutorial("Ralverex Tutorial Screen Parameters file missing in Ressources/DreamcatcherParameters. Please create a file or move it into the right folder before calling this function.", pOnFinished);
                return;
            }

            ShowThisTutorialParameters(m_parameters, pOnFinished);

            // The flag is turned off right after showing, so this tutorial appears once per player
            // unless its asset sets m_forceShowTutorial.
            TutorialScreenActions.DisableRalverexTutorial(m_parameters);
        }

        /// <summary>
        /// Disable Ralverex Tutorial
        /// </summary>
        /// <param name="a_parameters">The tutorial parameters.</param>
        public static void DisableRalverexTutorial(TutorialScreenParameters a_parameters)
        {
            ObscuredPrefs.SetBool(Singleton<AccountManager>.Instance.userAccount.gamerID + a_parameters.m_playerPrefKey, false);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Shows the tutorial.
        /// </summary>
        /// <param name="pOnFinished">Called when the tutorial is finished.</param>
        /// <param name="pForceTutorial">Should the tutorial be displayed whatever the PlayerPref state?</param>
        public static void ShowTutorial(EventDelegate.Callback pOnTutorialStarted, EventDelegate.Callback pOnFinished, bool pForceTutorial = false)
        {
            // The flag is cleared before any check, and the started callback runs even if the
            // tutorial is then skipped.
            TutorialScreenActions.isTutorialShowing = false;

            if (pOnTutorialStarted != null)
            {
                pOnTutorialStarted();
            }

            TutorialScreenParameters m_parameters = Resources.Load(TutorialScreenParameters.path) as TutorialScreenParameters;
            if (m_parameters == null)
            {
                TerminateTutorial("Tutorial Screen Parameters file missing in Ressources/DreamcatcherParameters. Please create a file or move it into the right folder before calling this function.", pOnFinished);
                return;
            }

            ShowThisTutorialParameters(m_parameters, pOnFinished, pForceTutorial);
        }

        private static void ShowThisTutorialParameters(TutorialScreenParameters a_parameters, EventDelegate.Callback pOnFinished, bool pForceTutorial = false)
        {
            // Unless forced, the tutorial is skipped when the asset disables it, or when the
            // stored flag is false and the asset does not force showing it; a flag that was never
            // written reads as true. For example, with the flag false and m_forceShowTutorial
            // false, it is skipped; with the flag false, m_forceShowTutorial true and
            // m_disableTutorial false, it is shown. pForceTutorial overrides all of these checks.
            if (!pForceTutorial && ((!ObscuredPrefs.GetBool(Singleton<AccountManager>.Instance.userAccount.gamerID + a_parameters.m_playerPrefKey, true) && !a_parameters.m_forceShowTutorial) || a_parameters.m_disableTutorial))
            {
                TerminateTutorial(string.Empty, pOnFinished);
                return;
            }

            TutorialScreenActions.isTutorialShowing = true;

            // Orientation is read when the root is first created and kept afterwards, and it
            // decides which prefab is loaded below.
            UnifiedUIRootTools.CreateUnifiedUIRoot();
            GameObject orientedPrefab = null;
            if (UnifiedUIRootTools.IsPortrait)
            {
                orientedPrefab = ResourcesManager.Load("TutorialScreenActionsPortraitPrefab") as GameObject;
            }
            else
            {
                orientedPrefab = ResourcesManager.Load("TutorialScreenActionsLandscapePrefab") as GameObject;
            }
            GameObject gObjectTutorial = UnifiedUIRootTools.AddChild(orientedPrefab);

            tutorialPopup = gObjectTutorial.GetComponent<TutorialPopup>();
            tutorialPopup.m_isPortrait = UnifiedUIRootTools.IsPortrait;
            tutorialPopup.m_titleLabel.text = LocalizationManager.Get(localizationKeys.TutorialTitle);
            tutorialPopup.m_validateButtonLabel.text = LocalizationManager.Get(localizationKeys.TutorialOkButton);
            // Closing goes through the validate button, which the trailing page also triggers;
            // m_onClosed then runs pOnFinished.
            tutorialPopup.m_validateButton.onClick.Add(new EventDelegate(tutorialPopup.CloseTutorial));
            tutorialPopup.m_onClosed = new EventDelegate(pOnFinished);

            foreach (TutorialScreenPageParameters element in a_parameters.m_content)
            {
                tutorialPopup.AddPage(element.m_texture, LocalizationManager.Get(element.m_textLocalizationKey));
            }

            // Called after all pages have been added, so the trailing empty page comes last.
            tutorialPopup.TerminatePagination();
        }

        /// <summary>
        /// Closes the tutorial.
        /// </summary>
        public static void CloseTutorial()
        {
            // Under Unity's object comparison, a destroyed popup also compares equal to null, so
            // this does nothing after DestroyTutorial.
            if (tutorialPopup != null)
            { 
                tutorialPopup.CloseTutorial();
                TutorialScreenActions.isTutorialShowing = false;
            }
        }

        /// <summary>
        /// Localization keys class containing the different keys used in this popup.
        /// </summary>
        public class LocalizationKeys
        {
            [LocalizationKey]
            public string TutorialTitle = "TutorialTitle";

            [LocalizationKey]
            public string TutorialOkButton = "TutorialOkButton";
        }
    }
}
