/*
 * Shows a rate-the-app popup at most once per player, keeping the rated flag in the player's
 * private key-value storage through CloudBuilder. Show first checks a local static flag, then
 * reads the stored flag and builds the popup only if the key is missing or says not rated, unless
 * a forced show was requested. The popup is added under the unified UI root, appears through its
 * Tweener and registers ClosePopup with AndroidKeysManager. Closing removes that registration,
 * hides the tween and then runs a callback that destroys the popup's parent object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELVOVIO.ClanOfTheCloud;

namespace TELVOVIO.Engine
{
    public class PopupRateApp : BaseMonoBehaviour 
    {
        /// <summary>
        /// Set while a popup is on screen and cleared by Close, so a second non-forced Show does
        /// nothing in the meantime.
        /// </summary>
        public static PopupRateApp m_instance = null;
        public static bool m_force = false;
        public static bool alreadyRated = false;
        public static string keyAlreadyRated = "popupRateAppAlreadyRated";
        public static string keyLastTickets = "popupRateAppLastTickets";
        
        void Start()
        {
            UIPanel panel = transform.parent.GetComponent<UIPanel>();
            // A parent panel wider than it is tall keeps the aspect ratio from its height;
            // otherwise the ratio comes from its width.
            if(panel.width> panel.height)
            {
                gameObject.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            }
            else
            {
                gameObject.GetComponent<UIWidget>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            }
        }

        public void RateApp()
        {
            List<EventDelegate> callbackOnClose = new List<EventDelegate>();
            // The write happens only after the hide tween ends. On success the app is marked rated
            // and the review URL opens; on failure the popup is only destroyed, so the player can
            // be asked again later.
            callbackOnClose.Add(new EventDelegate(delegate
                {
                    CloudBuilder_User.KeyValueWrite("private", keyAlreadyRated, "true", (CloudBuilder_UserObjects.KeyValueWriteResult _keyValueWriteResult) =>
                        {
                            alreadyRated = true;
                            Application.OpenURL(AppDetector.GetReviewURL(Singleton<AccountManager>.Instance.gameVersionParameters.bundleIdentifier));
                            Destroy(gameObject.transform.parent.gameObject);
                        },
                        delegate (string _errorMessage)
                        {
                            Destroy(gameObject.transform.parent.gameObject);
                        }
                    );
                }
                ));
            Close(callbackOnClose);
        }

        public void ClosePopup()
        {
            List<EventDelegate> callbackOnClose = new List<EventDelegate>();
            callbackOnClose.Add(new EventDelegate(delegate{ Destroy(gameObject.transform.parent.gameObject); }));
            Close(callbackOnClose);
        }

        public void Close(List<EventDelegate> onClose)
        {
            AndroidKeysManager.RemoveMethod(new SuccessDelegate(ClosePopup));
            m_instance = null;
            Tweener tweener = gameObject.GetComponent<Tweener>();
            // Clearing first drops callbacks left by any earlier close, so only the given ones run
            // when the hide ends.
            tweener.callbackOnHidden.Clear();
            if (onClose != null && onClose.Count > 0)
            {
                tweener.callbackOnHidden.AddRange(onClose);
            }
            tweener.Hide(false);
        }

        public static void Show(bool force = false)
        {
            m_force = force;
            if (!m_force && (m_instance != null || alreadyRated))
            {
                return;
            }
            CloudBuilder_User.KeyValueRead("private", keyAlreadyRated, OnReadAlreadyRated, OnErrorReadAlreadyRated);
        }

        public static void OnReadAlreadyRated(CloudBuilder_UserObjects.KeyValueReadResult _keyValueReadResult)
        {
            try 
            {
                // A value that is not "true" or "false" makes Parse throw, which leaves
                // alreadyRated unchanged, and the popup may still show.
                alreadyRated = bool.Parse(_keyValueReadResult.value.ToString());
            }
            catch (Exception)
            {
            }

            _Show();
        }

        public static void OnErrorReadAlreadyRated(string _errorMessage)
        {
            // Only a missing key means never rated, so any other read error shows nothing.
            if(_errorMessage == "KeyNotFound")
            {
                _Show();
            }
        }

        private static void _Show()
        {
            if ((alreadyRated || m_instance != null) && !m_force)
            {
                return;
            }
            GameObject PopupRateAppPanelPrefab = Resources.Load("PopupRateAppPanel") as GameObject;
            m_instance = UnifiedUIRootTools.AddChild(PopupRateAppPanelPrefab).transform.GetChild(0).gameObject.GetComponent<PopupRateApp>();

            m_instance.GetComponent<Tweener>().Show(false);
            m_force = false;

            AndroidKeysManager.PushMethod(new SuccessDelegate(m_instance.ClosePopup), true);
        }
    }
}
