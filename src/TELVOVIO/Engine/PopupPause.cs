/*
 * Pause popup shown over a running game. Toggle opens it through Show or resumes the game, and
 * resuming hides the tween, runs onResumeGame and then destroys the instance. The single live
 * instance is tracked in the static m_instance. From the pause, the player can confirm a return to
 * the menu, which hides the popup and loads the menu scene. Sandbox deployments also show debug
 * buttons that end the game or open the booster failure popup.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TELVOVIO.Engine;
using LocalizationManager = TELVOVIO.Engine.LocalizationManager;
using TELVOVIO.ClanOfTheCloud;

namespace TELVOVIO.Engine
{
	public class PopupPause : Singleton<PopupPause>
    {
        /// <summary>
        /// Serializable, so the key names can be changed in the inspector. Each default value
        /// matches its field name.
        /// </summary>
        [Serializable]
        public class LocalizationKeys
        {
            [LocalizationKey]
            public string PopupPauseExitToMenu = "PopupPauseExitToMenu";
            [LocalizationKey]
            public string PopupPauseExitToDjinnhouse = "PopupPauseExitToDjinnhouse";
            [LocalizationKey]
            public string PopupPauseExitToMenuTrainingMode = "PopupPauseExitToMenuTrainingMode";
            [LocalizationKey]
            public string PopupPauseExitToDjinnhouseTrainingMode = "PopupPauseExitToDjinnhouseTrainingMode";
        }

		public static PopupPause m_instance;

		public EventDelegate onResumeGame;

        public LocalizationKeys localizationKeys = new LocalizationKeys();
        public Tweener tweenerPopup;

        public GameObject endGameButton;
        public GameObject failureBoosterButton;

        public void Start()
        {
            // Each debug button is shown only in the sandbox environment. It is left as it is when
            // the cloud manager or the button is missing.
            if (endGameButton != null && CloudBuilderManager.Instance != null)
            {
                endGameButton.SetActive(CloudBuilderManager.Instance.parameters.deploymentEnvironment ==
                    CloudBuilderManager.eApplicationEnvironment.sandbox);
            }
            {
                if (failureBoosterButton != null && CloudBuilderManager.Instance != null)
                {
                    failureBoosterButton.SetActive(CloudBuilderManager.Instance.parameters.deploymentEnvironment ==
                        CloudBuilderManager.eApplicationEnvironment.sandbox);
                }
            }
        }

		public static void Toggle(SuccessDelegate _onResumeGame)
		{
            // Toggle does nothing unless OfflineModeManager reports that a game is in progress.
            if (!OfflineModeManager.IsInGame())
            {
                return;
            }

            if (m_instance == null)
            {
                Show(_onResumeGame);
            }
			else
            {
                m_instance.ResumeGame();
            }

			if (_onResumeGame != null)
			{
				m_instance.onResumeGame = new EventDelegate(delegate() {
                    _onResumeGame();
				});
			}
		}

        public static void Show(SuccessDelegate _onResumeGame)
        {
            GameObject prefab = ResourcesManager.Load("PopupPause") as GameObject;
            if (prefab != null)
            {
                m_instance = UnifiedUIRootTools.AddChild(prefab).GetComponent<PopupPause>();
                m_instance.tweenerPopup.Show();

                // While the pause is open, the back key is routed to ResumeGame, and ResumeGame
                // removes that route first.
                AndroidKeysManager.PushMethod(m_instance.ResumeGame, true);
            }
        }

        public void ResumeGame()
        {
            AndroidKeysManager.RemoveMethod(ResumeGame);

            // The hide callbacks run in order: onResumeGame first, then DestroyPause.
            this.tweenerPopup.callbackOnHidden.Add (onResumeGame);
            this.tweenerPopup.callbackOnHidden.Add (new EventDelegate (delegate () {
                DestroyPause ();                
            }));
            this.tweenerPopup.Hide ();
		}

        public void GoToMainMenu()
        {
            // The time scale goes back to 1 as soon as this option is chosen, even if the player
            // then declines the confirmation.
            Time.timeScale = 1;

            // Training mode uses a separate confirmation text.
            string text = LocalizationManager.Get(!OfflineModeManager.IsTraining() ? localizationKeys.PopupPauseExitToMenu : localizationKeys.PopupPauseExitToMenuTrainingMode);

            List<EventDelegate> onValidate = new List<EventDelegate>();
            // On confirmation, the pause hides first, and the menu scene loads from the hide
            // callback.
            onValidate.Add(new EventDelegate(delegate ()
            {
                tweenerPopup.callbackOnHidden.Add(new EventDelegate(delegate ()
                {
                    LoadMenuScene();
                }));
                tweenerPopup.Hide();
            }));

            PopUp popup = PopUpTools.CreateYesNoBox(text, onValidate);

            // Gives the confirm box's panel the next free depth so it draws above the pause popup.
            popup.GetComponent<UIPanel>().depth = NGUITools.CalculateNextDepthPanel(popup.gameObject);

        }


        void LoadMenuScene()
        {
            // DestroyPause clears m_instance before the scene change begins.
            DestroyPause();
            SceneLoader.LoadScene(MenuParameters.Get().menuSceneName, null, null);
        }
            

        public void ShowScoreScreen()
        {
            {
                // Each debug action checks for sandbox again, so it does nothing in other
                // environments even if its button is reached.
                if (CloudBuilderManager.Instance.parameters.deploymentEnvironment ==
                    CloudBuilderManager.eApplicationEnvironment.sandbox)
                {
                    // Passes a fixed 1000 to ScoreScreenActions.EndGame.
                    ScoreScreenActions.EndGame(1000);
                }
            }
        }

        public void ShowBoosterFailure()
        {
            {
                if (CloudBuilderManager.Instance.parameters.deploymentEnvironment ==
                CloudBuilderManager.eApplicationEnvironment.sandbox)
                {
                    // Opens the booster failure popup with two empty callbacks.
                    PopupBoosterFailure.Toggle(delegate ()
                    {
                    }, delegate () { });
                }
            }
        }

		/// <summary>
		/// Static, so it acts on m_instance. Clearing it lets the next Toggle open a new pause.
		/// </summary>
		static void DestroyPause()
		{
			UnifiedUIRootTools.RemoveChild(m_instance.gameObject);
			m_instance = null;
		}	
	}
}
