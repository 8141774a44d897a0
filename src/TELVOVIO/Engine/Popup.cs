/*
 * Controller for one popup made from a prefab, whose serialized fields point at its title,
 * message, buttons and container children. The valid and close buttons each run their own
 * EventDelegate list, disable themselves and then call Close. Close plays the out tweens, runs the
 * on-close list, notifies PopUpTools and schedules DestroyPopUp for when the longest out tween
 * ends. AddContent and SwitchContent place custom content inside m_container. Start registers
 * CloseButton for the Android back key unless the popup is waiting in PopUpTools, and Close
 * removes that registration.
 */
using UnityEngine;

using TELVOVIO.Engine;

namespace TELVOVIO.Engine
{
    [ExecuteInEditMode]
	public class PopUp : BaseMonoBehaviour
	{
		public Color m_italicColor = new Color(0.6745098f,0.6862745f,0.6784314f, 1);
		public GameObject m_validButton;
		public UILabel m_validButtonLabel;
		public GameObject m_closeButton;
		public UITexture m_texture;
		public UISprite m_background;
		public GameObject m_backgroundTexture;
		public UISprite m_sprite;
		public UILabel m_title;
		public UILabel m_messageWithPicture;
		public UILabel m_messageWithoutPicture;
		public GameObject m_errorOverlay;
		public GameObject m_loadingSprite;
		public UIWidget m_contentFolder;
		public UITexture m_cornerTexture;		
		public GameObject m_checkboxDisplayBoosterDesciption; // Pour activer ou désactiver la description des boosters		
		public GameObject m_gridButtons; // Ref du grid pour modifier la position interne 
		public GameObject prefabValidButton;
		public bool m_changeColorForItalic = false;
		public GameObject m_container;

        public SoundElement m_validSound;
        public SoundElement m_backSound;

		/// <summary>
		/// m_validActions runs from the valid button and m_closeActions from the close button.
		/// m_onCloseActions runs on every Close, whichever path led to it.
		/// </summary>
		[HideInInspector]
		public System.Collections.Generic.List<EventDelegate> m_validActions = new System.Collections.Generic.List<EventDelegate>(); 
		[HideInInspector]
		public System.Collections.Generic.List<EventDelegate> m_onCloseActions = new System.Collections.Generic.List<EventDelegate>(); 		
		[HideInInspector]
		public System.Collections.Generic.List<EventDelegate> m_closeActions = new System.Collections.Generic.List<EventDelegate>(); 
		[HideInInspector]
        public ShopBooster m_selectedBooster;
        /// <summary>
        /// Called after the popup object has been removed from the UI root.
        /// </summary>
        public SuccessDelegate onPopupDestroyed = null;
        
        void Start()
		{			
			// A popup that is still in PopUpTools.m_WaitingPopUps does not register the back-key
			// handler here.
			if (!PopUpTools.m_WaitingPopUps.Contains(this))
				AndroidKeysManager.PushMethod(CloseButton, true);
        }
		
		public void ManualValidButton()
		{
			if(m_validButton != null)
			{
				// SendMessage calls every OnClick method on the button object, so the button's
				// normal click handling runs as if the user had clicked.
				m_validButton.SendMessage("OnClick");
			}
		}
		
		public void ValidButton()
		{	
			// The valid actions run before the button is disabled and before Close, so they still
			// see the popup intact.
			EventDelegate.Execute(m_validActions);

			if(m_validButton != null)
			{
				// Disabling the UIButton stops a second click during the close animation from
				// running the actions again.
				m_validButton.GetComponent<UIButton>().enabled = false;
			}
			
			Close();
		}

		public void CloseButton()
		{			
            EventDelegate.Execute(m_closeActions);

			if(m_closeButton != null)
			{
				m_closeButton.GetComponent<UIButton>().enabled = false;
			}

			Close();
		}

		public void Close()
		{
			// length becomes the longest out-animation time, so destruction waits for all of them.
			// For example, one tween of 0.3 s and another of 0.2 s with a 0.2 s delay give 0.4 s.
			// With no out tweens it stays 0.
			float length = 0;
			UITweener[] tweeners = m_container.GetComponentsInChildren<UITweener>();

			for (int i = 0; i < tweeners.Length; i++)
			{
                Tweener tweener = tweeners[i].GetComponent<Tweener>();
                // Only tweens in the manager's out group take part. A Tweener component hides
                // itself and counts as outDuration. A plain UITweener is enabled, snapped to its
                // end and played backwards.
                if (tweeners[i].tweenGroup == TweenManager.Instance.tweenOutGroup)
                {
                    if (tweener)
                    {
                        tweener.Hide();
                        length = Mathf.Max(length, TweenManager.Instance.outDuration);
                    }
                    else
                    {
                        tweeners[i].enabled = true;
                        // Resetting to the end before PlayReverse makes the reverse start from the
                        // fully shown state, even if the tween had not finished.
                        tweeners[i].ResetToAbsoluteEnd();
                        tweeners[i].PlayReverse();
                        length = Mathf.Max(length, tweeners[i].duration + tweeners[i].delay);
                    }
                }
			}

			EventDelegate.Execute(m_onCloseActions);
			// DestroyPopUp is invoked by name after the animation time, while
			// PopUpTools.ClosePopUp is notified immediately, before the object is gone.
			Invoke("DestroyPopUp", length);
			PopUpTools.ClosePopUp();

            // Both handlers are removed so the back key no longer reaches this popup.
            AndroidKeysManager.RemoveMethod(Close);
            AndroidKeysManager.RemoveMethod(CloseButton);
		}

		public void DestroyPopUp()
		{
            UnifiedUIRootTools.RemoveChild(gameObject);

            if (onPopupDestroyed != null)
            {
                onPopupDestroyed();
            }
		}

		public GameObject AddContent(GameObject panel)
		{
			if(panel == null)
				return null;
			// The popup works on a copy, so the panel that was passed in is left untouched. The
			// copy is what gets returned.
			panel = Instantiate(panel) as GameObject;
			
			for(int i = 0; i<m_container.transform.childCount; i++)
			{
				GameObject currentItem = m_container.transform.GetChild(i).gameObject;
				
				// Children named Background, Overlay and ButtonValid stay visible. Every other
				// child, including content added earlier, is hidden.
				if(currentItem.name!="Background" && currentItem.name!="Overlay" && currentItem.name!="ButtonValid") // Keep background
				{
					m_container.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

			panel.SetActive(true);
			panel.transform.parent = m_container.transform;
			panel.transform.localPosition = Vector3.zero;
			panel.transform.localRotation = Quaternion.identity;
			panel.transform.localScale = Vector3.one;

			// Puts the content on the popup's layer so it renders with the rest of the popup.
			panel.layer = gameObject.layer;

            // Each UITweener on the container object itself is handed to CopyComponent along with
            // the new panel.
            UITweener[] tweens = m_container.GetComponents<UITweener>();

            for (int i = 0; i < tweens.Length; i++)
			{
                GameObjectExtensions.CopyComponent(panel, tweens[i]);
			}

			return panel;
		}
		
		public void RemoveButtonValid()
		{
			// The break means only the first child named ButtonValid is hidden.
			for(int i = 0; i<m_container.transform.childCount; i++)
			{
				GameObject currentItem = m_container.transform.GetChild(i).gameObject;
				if(currentItem.name=="ButtonValid")
				{
					m_container.transform.GetChild(i).gameObject.SetActive(false);
					break;
				}
			}
		}
		
		public void SwitchContent(UIWidget pNewContent, bool pFade = false)
		{
			// Does nothing when there is no current content folder or no new widget.
			if(m_contentFolder == null|| pNewContent == null)
				return;

			if (pFade)
			{
				// When fading, the old content fades to alpha 0 over 0.4 s, and the swap happens
				// in the tween's finish callback.
				UITweener tween = TweenAlpha.Begin(m_contentFolder.gameObject, 0.4f, 0);
                tween.SetOnFinished(delegate ()
                {
                    _SwitchContent(pNewContent, pFade);
                });
			}
			else
			{
				_SwitchContent (pNewContent, pFade);
			}
		}
		
		private void _SwitchContent(UIWidget pNewContent, bool pFade = false)
		{
			// A copy of the new widget goes under m_container and takes over the old folder's four
			// anchors. With fading it rises from alpha 0 to 1 over 0.4 s. It becomes
			// m_contentFolder before the old object is destroyed, so a later switch replaces this
			// copy.
			UIWidget widget = Instantiate(pNewContent) as UIWidget;

			if (pFade)
			{
				widget.alpha = 0;
				TweenAlpha.Begin(widget.gameObject, 0.4f, 1);
			}
			
			widget.transform.parent = m_container.transform;
			widget.transform.localPosition = Vector3.zero;
			widget.transform.localScale = Vector3.one;			
			widget.leftAnchor = m_contentFolder.leftAnchor;
			widget.rightAnchor = m_contentFolder.rightAnchor;
			widget.bottomAnchor = m_contentFolder.bottomAnchor;
			widget.topAnchor = m_contentFolder.topAnchor;

			GameObject old = m_contentFolder.gameObject;
			m_contentFolder = widget;
			Destroy(old);
		}
		
		public void OnClickCheckboxDisplayBoosterDescription()
		{			
			// Without a settings manager the current state is read as true: nothing is saved and
			// the tick is hidden. Otherwise the stored flag is inverted. In both cases the child
			// named Coche shows the inverted value.
			bool displayDesc = (GlobalGameSettingsManager.Instance == null) ? true : GlobalGameSettingsManager.Instance.m_displayBoosterDescription;
			
            if (GlobalGameSettingsManager.Instance != null)
            {
                GlobalGameSettingsManager.Instance.SetDisplayBoosterDescription(!displayDesc);
            }
			
			m_checkboxDisplayBoosterDesciption.transform.Find("Coche").gameObject.SetActive(!displayDesc);
		}
		
		public void SelfStart()
		{
			PopUpTools.StartPopup(this);
		}		
	}
}
