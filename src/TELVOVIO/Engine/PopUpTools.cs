/*
 * Builds and queues modal pop-ups on the shared UI root. CreateBox instantiates a prefab, then
 * each predefined Create* helper calls SetupBoxWithLayout to hide every optional part and uses the
 * Set* and Add* helpers to re-enable and fill only the parts it needs. Only one pop-up is current
 * at a time, held in m_instance. A pop-up started while another is current is hidden through its
 * tweens and queued in m_WaitingPopUps. ClosePopUp clears the current pop-up and starts the oldest
 * queued one, so queued pop-ups appear in creation order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
	public static class PopUpTools
	{
		public const string ERROR_POPUP_BACKGROUND = "POP_UP_LONG_GREY_HD";

		/// <summary>
		/// The pop-up currently on screen, or null. StartPopup sets it, ClosePopUp clears it, and
		/// IsOpen is derived from it.
		/// </summary>
		private static PopUp m_instance;
		/// <summary>
		/// Resources paths: the default prefab CreateBox loads when no prefab is passed, and the
		/// prefab the error helpers fall back to.
		/// </summary>
		private static string m_prefabPath = "PopUpPanel";
		private static string m_oopsPrefabPath = "PopUpOopsPanel";

		/// <summary>
		/// When false, the next CreateBox hides the new pop-up instead of starting it. CreateBox
		/// sets the flag back to true afterwards, so it affects a single creation.
		/// </summary>
		public static bool m_startImmediatly = true;

		/// <summary>
		/// Pop-ups waiting to be shown. StartPopup inserts at index 0 and ClosePopUp takes the last
		/// element, so the list is first in, first out: with A current, creating B then C gives [C,
		/// B], and closing A shows B.
		/// </summary>
		public static List<PopUp> m_WaitingPopUps = new List<PopUp>();

		public static PopUp Instance
		{
			get { return m_instance; }
			set { m_instance = value; }
		}

		public static bool IsOpen
		{
			get { return m_instance != null; }
		}

		#region Create Pop-up
		/// <summary>
		/// Instantiates aPrefab, or the default Resources prefab when it is null, under the UI
		/// root. It then starts the new pop-up (which may queue it) or stops it, depending on
		/// m_startImmediatly. The prefab's root must carry the PopUp component.
		/// </summary>
		static PopUp CreateBox(GameObject aPrefab = null)
		{
			GameObject prefab;
			if (aPrefab != null)
			{
				prefab = aPrefab;
			}
			else
			{
				prefab = Resources.Load(m_prefabPath) as GameObject;
			}

			GameObject go = UnifiedUIRootTools.AddChild(prefab);
			PopUp box = go.GetComponent<PopUp>();
			if (m_startImmediatly)
			{
				StartPopup(box);
			}
			else
			{
				StopPopup(box);
			}

			// Reset after every creation, so a caller that cleared the flag delays only this one
			// pop-up.
			m_startImmediatly = true;

			return box;
		}

		/// <summary>
		/// Makes pItem current and plays its entrance tweens, unless a different pop-up is already
		/// current; in that case pItem is hidden and put at the front of the queue. Calling it on
		/// the pop-up that is already current replays its tweens.
		/// </summary>
		public static void StartPopup(PopUp pItem)
		{
			GameObject go = pItem.gameObject;
			if (PopUpTools.m_instance != null && PopUpTools.m_instance != pItem)
			{
				StopPopup(pItem);
				// Index 0 is the newest end of the queue; ClosePopUp reads from the other end.
				PopUpTools.m_WaitingPopUps.Insert(0, go.GetComponent<PopUp>());
			}
			else
			{
				PopUpTools.m_instance = pItem;
				// Inactive children are included so tweens on hidden parts are reset too. Tweens
				// with a Tweener component use its Show. Other tweens are restarted from their
				// beginning, except those in tween group 500, which are left as they are.
				var tweeners = PopUpTools.m_instance.gameObject.GetComponentsInChildren<UITweener>(true);
				for (int i = 0; i < tweeners.Length; i++)
				{
					var tweener = tweeners[i].GetComponent<Tweener>();
					if (tweener)
					{
						tweener.Show(false);
					}
					else if (tweeners[i].tweenGroup != 500)
					{
						tweeners[i].enabled = true;
						tweeners[i].ResetToAbsoluteBeginning();
					}
				}
			}
		}

		/// <summary>
		/// Hides pItem by undoing what StartPopup plays: Tweener-driven tweens get Hide(true), and
		/// the rest are rewound to their start and disabled. The GameObject stays active, and
		/// neither the queue nor m_instance is touched.
		/// </summary>
		public static void StopPopup(PopUp pItem)
		{
			GameObject go = pItem.gameObject;
			var tweeners = go.GetComponentsInChildren<UITweener>(true);
			for (int i = 0; i < tweeners.Length; i++)
			{
				var tweener = tweeners[i].GetComponent<Tweener>();
				if (tweener)
				{
					tweener.Hide(true);
				}
				else
				{
					tweeners[i].ResetToAbsoluteBeginning();
					tweeners[i].enabled = false;
				}
			}
		}

		/// <summary>
		/// Sets button and overlay visibility, then hides the title, loading sprite, both message
		/// labels, texture, sprite and corner texture. The Set* helpers reactivate what they fill,
		/// so this must run before them or it would hide their content again.
		/// </summary>
		static void SetupBoxWithLayout(PopUp pItem, bool pDisplayValidButton, bool pDisplayCloseButton, bool pDisplayOverlay)
		{
			DisplayCloseButton(pItem, pDisplayCloseButton);
			DisplayValidButton(pItem, pDisplayValidButton);

			if (pItem.m_errorOverlay != null)
			{
				pItem.m_errorOverlay.SetActive(pDisplayOverlay);
			}

			if (pItem.m_title != null)
			{
				pItem.m_title.gameObject.SetActive(false);
			}

			if (pItem.m_loadingSprite != null)
			{
				pItem.m_loadingSprite.SetActive(false);
			}

			if (pItem.m_messageWithPicture != null)
			{
				pItem.m_messageWithPicture.gameObject.SetActive(false);
			}

			if (pItem.m_messageWithoutPicture != null)
			{
				pItem.m_messageWithoutPicture.gameObject.SetActive(false);
			}

			if (pItem.m_texture != null)
			{
				pItem.m_texture.gameObject.SetActive(false);
			}

			if (pItem.m_sprite != null)
			{
				pItem.m_sprite.gameObject.SetActive(false);
			}

			if (pItem.m_cornerTexture != null)
			{
				pItem.m_cornerTexture.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Every part is optional in the prefab, so a missing button is skipped silently; the same
		/// holds for the close button below.
		/// </summary>
		public static void DisplayValidButton(PopUp pItem, bool value = true)
		{
			if (pItem.m_validButton != null)
			{
				pItem.m_validButton.SetActive(value);
			}
		}

		public static void DisplayCloseButton(PopUp pItem, bool value = true)
		{
			if (pItem.m_closeButton != null)
			{
				pItem.m_closeButton.SetActive(value);
			}
		}

		public static void SetTitle(PopUp pItem, string aTitle)
		{
			if (pItem.m_title != null)
			{
				pItem.m_title.gameObject.SetActive(true);
				pItem.m_title.text = aTitle;
			}
		}

		/// <summary>
		/// Null or empty text leaves the prefab's label unchanged.
		/// </summary>
		public static void SetValidText(PopUp pItem, string aValidText)
		{
			if (!string.IsNullOrEmpty(aValidText) && pItem.m_validButtonLabel != null && pItem.m_validButtonLabel.GetComponent<UILocalize>() != null)
			{
				// trick to allow a custom text for valid button
				pItem.m_validButtonLabel.GetComponent<UILocalize>().key = aValidText;
				// For a localized label the text is written as the localization key, and
				// OnLocalize is sent so UILocalize refreshes the label at once instead of keeping
				// the old key's text.
				pItem.m_validButtonLabel.SendMessage("OnLocalize");
			}
			else if (!string.IsNullOrEmpty(aValidText) && pItem.m_validButtonLabel != null)
			{
				// Without UILocalize the text is assigned directly.
				pItem.m_validButtonLabel.text = aValidText;
			}
		}

		/// <summary>
		/// Both text setters act only when the prefab has the matching label, and they apply italic
		/// recolouring first when the pop-up asks for it.
		/// </summary>
		public static void SetTextWithoutPicture(PopUp pItem, string aMessage)
		{
			if (pItem.m_messageWithoutPicture != null)
			{
				if (pItem.m_changeColorForItalic)
				{
					aMessage = UpdateItalicColor(pItem, aMessage);
				}

				pItem.m_messageWithoutPicture.gameObject.SetActive(true);
				pItem.m_messageWithoutPicture.text = aMessage;
			}
		}

		public static void SetTextWithPicture(PopUp pItem, string aMessage)
		{
			if (pItem.m_messageWithPicture != null)
			{
				if (pItem.m_changeColorForItalic)
				{
					aMessage = UpdateItalicColor(pItem, aMessage);
				}

				pItem.m_messageWithPicture.gameObject.SetActive(true);
				pItem.m_messageWithPicture.text = aMessage;
			}
		}

		/// <summary>
		/// Wraps the content of the first [i]...[/i] pair in an NGUI colour tag built from
		/// m_italicColor. For "a[i]b[/i]" the result is "a[i][c][hex]b[-][/c][/i]", where hex comes
		/// from ToHex. The closing tag is searched for after the first insert, so its index already
		/// accounts for the added text. Later pairs are left unchanged.
		/// </summary>
		static string UpdateItalicColor(PopUp pItem, string aMessage)
		{
			int index = aMessage.IndexOf("[i]");
			string parsedMessage = aMessage;
			if (index != -1)
			{
				parsedMessage = parsedMessage.Insert(index + 3, string.Format("[c][{0}]", pItem.m_italicColor.ToHex()));
				int newIndex = parsedMessage.IndexOf("[/i]");
				parsedMessage = parsedMessage.Insert(newIndex, "[-][/c]");
			}

			return parsedMessage;
		}

		/// <summary>
		/// A non-null picture is shown with its aspect ratio (200x100 gives 2.0), and the message
		/// goes to the label used alongside a picture. A null picture falls back to the text-only
		/// label.
		/// </summary>
		public static void SetTextWithTexture(PopUp pItem, string aMessage, Texture2D aPicture)
		{
			if (aPicture != null)
			{
				float aspect = ((float)aPicture.width) / aPicture.height;
				if (pItem.m_texture != null)
				{
					pItem.m_texture.gameObject.SetActive(true);
					PictureLoader loader = pItem.m_texture.GetComponent<PictureLoader>();
					if (loader != null)
					{
						// The texture's PictureLoader is disabled here and enabled in
						// SetTextWithPictureURL, so URL loading stays off while a texture is
						// assigned directly.
						loader.enabled = false;
					}
					pItem.m_texture.mainTexture = aPicture;
					pItem.m_texture.aspectRatio = aspect;
				}

				SetTextWithPicture(pItem, aMessage);
			}
			else
			{
				SetTextWithoutPicture(pItem, aMessage);
			}
		}

		/// <summary>
		/// Same split as SetTextWithTexture, but the picture comes from aPictureURL through the
		/// texture's PictureLoader. Without a loader, the texture is shown with its prefab content.
		/// A null or empty URL gives the text-only layout.
		/// </summary>
		public static void SetTextWithPictureURL(PopUp pItem, string aMessage, string aPictureURL)
		{
			if (!string.IsNullOrEmpty(aPictureURL))
			{
				if (pItem.m_texture != null)
				{
					pItem.m_texture.gameObject.SetActive(true);
					PictureLoader loader = pItem.m_texture.GetComponent<PictureLoader>();
					if (loader != null)
					{
						loader.enabled = true;
						loader.pictureUrl = aPictureURL;
					}
				}

				SetTextWithPicture(pItem, aMessage);
			}
			else
			{
				SetTextWithoutPicture(pItem, aMessage);
			}
		}

		/// <summary>
		/// Both an atlas and a sprite name are needed for the picture layout; if either is missing,
		/// the text-only label is used.
		/// </summary>
		static void SetTextWithSprite(PopUp pItem, string aMessage, UIAtlas aAtlas, string aSpriteName)
		{
			if (aAtlas != null && !string.IsNullOrEmpty(aSpriteName))
			{
				if (pItem.m_sprite != null)
				{
					pItem.m_sprite.gameObject.SetActive(true);
					pItem.m_sprite.atlas = aAtlas;
					pItem.m_sprite.spriteName = aSpriteName;
				}

				SetTextWithPicture(pItem, aMessage);
			}
			else
			{
				SetTextWithoutPicture(pItem, aMessage);
			}
		}

		public static void AddValidAction(PopUp pItem, EventDelegate aAction)
		{
			AddValidActions(pItem, new List<EventDelegate>(new EventDelegate[] { aAction }));
		}

		/// <summary>
		/// A null list is ignored. When the pop-up has no list yet, the caller's list is adopted as
		/// is, so later additions also change the caller's list; otherwise the actions are
		/// appended. The on-close and close variants below follow the same rule.
		/// </summary>
		public static void AddValidActions(PopUp pItem, List<EventDelegate> aActions)
		{
			if (aActions == null)
			{
				return;
			}

			if (pItem.m_validActions == null)
			{
				pItem.m_validActions = aActions;
			}
			else
			{
				pItem.m_validActions.AddRange(aActions);
			}
		}

		public static void AddOnCloseAction(PopUp pItem, EventDelegate aAction)
		{
			AddOnCloseActions(pItem, new List<EventDelegate>(new EventDelegate[] { aAction }));
		}

		public static void AddOnCloseActions(PopUp pItem, List<EventDelegate> aActions)
		{
			if (aActions == null)
			{
				return;
			}

			if (pItem.m_onCloseActions == null)
			{
				pItem.m_onCloseActions = aActions;
			}
			else
			{
				pItem.m_onCloseActions.AddRange(aActions);
			}
		}

		public static void AddCloseAction(PopUp pItem, EventDelegate aAction)
		{
			AddCloseActions(pItem, new List<EventDelegate>(new EventDelegate[] { aAction }));
		}

		public static void AddCloseActions(PopUp pItem, List<EventDelegate> aActions)
		{
			if (aActions == null)
			{
				return;
			}

			if (pItem.m_closeActions == null)
			{
				pItem.m_closeActions = aActions;
			}
			else
			{
				pItem.m_closeActions.AddRange(aActions);
			}
		}

		/// <summary>
		/// Shows the texture background instead of the sprite one. An empty URL keeps the loader's
		/// current URL; a non-empty URL needs a PictureLoader on m_backgroundTexture.
		/// </summary>
		public static void SetBackgroundTexture(PopUp pItem, string aBackgroundUrl)
		{
			if (pItem.m_backgroundTexture)
			{
				if (pItem.m_background)
				{
					pItem.m_background.gameObject.SetActive(false);
				}
				pItem.m_backgroundTexture.SetActive(true);
				if (!aBackgroundUrl.IsNullOrEmpty())
				{
					pItem.m_backgroundTexture.GetComponent<PictureLoader>().pictureUrl = aBackgroundUrl;
				}
			}
		}

		/// <summary>
		/// Counterpart of SetBackgroundTexture. It does nothing unless both the sprite background
		/// and a sprite name are present.
		/// </summary>
		public static void SetBackgroundSprite(PopUp pItem, string aSpriteName)
		{
			if (pItem.m_background && !aSpriteName.IsNullOrEmpty())
			{
				if (pItem.m_backgroundTexture)
				{
					pItem.m_backgroundTexture.SetActive(false);
				}
				pItem.m_background.gameObject.SetActive(true);
				pItem.m_background.spriteName = aSpriteName;
			}
		}

		/// <summary>
		/// Shows the corner texture and moves the title's left anchor to 0.3 relative, so the title
		/// starts beside the texture. A null texture keeps the prefab's image. m_title is used
		/// without a check, so a prefab with a corner texture must also have a title.
		/// </summary>
		public static void SetCornerTexture(PopUp pItem, Texture2D texture = null)
		{
			if (pItem.m_cornerTexture != null)
			{
				pItem.m_cornerTexture.gameObject.SetActive(true);
				UIWidget titleWidget = pItem.m_title.GetComponent<UIWidget>();
				titleWidget.leftAnchor.relative = 0.3f;
				titleWidget.ResetAndUpdateAnchors();
				if (texture != null)
				{
					pItem.m_cornerTexture.mainTexture = texture;
				}
			}
		}

		public static void SetTitleColor(PopUp pItem, Color aColor)
		{
			if (pItem.m_title)
			{
				pItem.m_title.color = aColor;
			}
		}

		/// <summary>
		/// Colours both message labels, because which one is visible depends on the content setter
		/// that was used.
		/// </summary>
		public static void SetMessageColor(PopUp pItem, Color aColor)
		{
			if (pItem.m_messageWithPicture)
			{
				pItem.m_messageWithPicture.color = aColor;
			}
			if (pItem.m_messageWithoutPicture)
			{
				pItem.m_messageWithoutPicture.color = aColor;
			}
		}

		// allow multiple buttons in one popup  (ex: error popup)
		public class PopupButton
		{
			/// <summary>
			/// The list constructor copies pActions into the button's own list, so later changes to
			/// the caller's list do not reach it; a null list throws in AddRange.
			/// </summary>
			public string label = string.Empty;
			public List<EventDelegate> actions = new List<EventDelegate>();

			public PopupButton(string pLabel, List<EventDelegate> pActions)
			{
				label = pLabel;
				actions.AddRange(pActions);
			}
			public PopupButton(string pLabel, EventDelegate pAction)
			{
				label = pLabel;
				actions.Add(pAction);
			}
		}

		/// <summary>
		/// A null action gives a button that only closes the pop-up.
		/// </summary>
		public static GameObject AddButton(PopUp pItem, string pLabel, EventDelegate pAction = null, bool pValidButton = true)
		{
			if (pAction == null)
			{
				return AddButton(pItem, pLabel, new List<EventDelegate>(), pValidButton);
			}
			else
			{
				return AddButton(pItem, pLabel, new List<EventDelegate>(new EventDelegate[] { pAction }), pValidButton);
			}
		}
		/// <summary>
		/// Instantiates prefabValidButton under m_gridButtons and sets the grid's cell width to
		/// that button's width. pItem.Close is added to onClick before the extra actions, so it
		/// runs first. pValidButton picks the press sound and sprite: the valid sound with
		/// BTN_VERT, or the back sound with BTN_ORANGE.
		/// </summary>
		public static GameObject AddButton(PopUp pItem, string pLabel, List<EventDelegate> pAction = null, bool pValidButton = true)
		{
			GameObject _item = NGUITools.AddChild(pItem.m_gridButtons, pItem.prefabValidButton);
			pItem.m_gridButtons.GetComponent<UIGrid>().cellWidth = _item.GetComponent<UIWidget>().width; // force width based on prefab size

			// add close action to buttons
			_item.GetComponentInChildren<UIButton>().onClick.Add(new EventDelegate(pItem.Close));
			// fill in label
			_item.GetComponentInChildren<UILabel>().text = pLabel;

			if (pValidButton)
			{
				// add valid sound
				if (pItem.m_validSound)
				{
					var validSoundTrigger = _item.AddComponent<UIEventTrigger>();
					EventDelegate.Add(validSoundTrigger.onPress, pItem.m_validSound.PlaySound);
				}
				// add sprite
				_item.GetComponent<UISprite>().spriteName = "BTN_VERT";
			}
			else
			{
				// add back sound
				if (pItem.m_backSound)
				{
					var backSoundTrigger = _item.AddComponent<UIEventTrigger>();
					EventDelegate.Add(backSoundTrigger.onPress, pItem.m_backSound.PlaySound);
				}
				_item.GetComponent<UISprite>().spriteName = "BTN_ORANGE";
			}

			// add additional actions to buttons
			if (pAction != null)
			{
				_item.GetComponentInChildren<UIButton>().onClick.AddRange(pAction);
			}

			return _item;
		}
		#endregion

		#region Predefined box

		/// <summary>
		/// Loading pop-up from its own prefab: no buttons, overlay on, and the title and loading
		/// sprite shown.
		/// </summary>
		public static void CreateLoadingBox(string aTitle)
		{
			GameObject prefab = Resources.Load("LoadingPopUpPanel") as GameObject;
			PopUp box = CreateBox(prefab);
			SetupBoxWithLayout(box, false, false, true);
			SetTitle(box, aTitle);
			if (box.m_loadingSprite != null)
			{
				box.m_loadingSprite.SetActive(true);
			}
		}

		#region 1 Button (Valid or Back) Popups

		/// <summary>
		/// Shared core of the one-button boxes: valid button only, overlay on. The given actions go
		/// to the on-close list, not the valid list.
		/// </summary>
		private static PopUp CreateActionBox(string aTitle, List<EventDelegate> aActions, string aValidText, GameObject aPrefab)
        {
			PopUp box = CreateBox(aPrefab);
			//---For now, default pop ups include a valid button and close the page after the validation is pressed
			SetupBoxWithLayout(box, true, false, true);
			SetTitle(box, aTitle);
			SetValidText(box, aValidText);
            AddOnCloseActions(box, aActions);
			return box;
		}


		/// <summary>
		/// The public overloads differ only in what sits beside the message: nothing, a texture, a
		/// picture URL or an atlas sprite.
		/// </summary>
		public static PopUp CreateActionBox(string aTitle, string aMessage, List<EventDelegate> aActions, string aValidText = "", GameObject aPrefab = null)
		{
			PopUp box = CreateActionBox(aTitle, aActions, aValidText, aPrefab);
			SetTextWithoutPicture(box, aMessage);
			return box;
		}

		public static void CreateActionBox(string aTitle, string aMessage, List<EventDelegate> aActions, Texture2D aPicture, string aValidText = "", GameObject aPrefab = null)
		{
			PopUp box = CreateActionBox(aTitle, aActions, aValidText, aPrefab);
			SetTextWithTexture(box, aMessage, aPicture);
		}

		public static void CreateActionBox(string aTitle, string aMessage, List<EventDelegate> aActions, string aPictureURL, string aValidText = "", GameObject aPrefab = null)
		{
			PopUp box = CreateActionBox(aTitle, aActions, aValidText, aPrefab);
			SetTextWithPictureURL(box, aMessage, aPictureURL);
		}

		public static PopUp CreateActionBox(string aTitle, string aMessage, List<EventDelegate> aActions, UIAtlas aAtlas, string aSpriteName, string aValidText = "", GameObject aPrefab = null)
		{
			PopUp box = CreateActionBox(aTitle, aActions, aValidText, aPrefab);
			SetTextWithSprite(box, aMessage, aAtlas, aSpriteName);
			return box;
		}

		#endregion

		#region 2 Buttons (Valid & Close, both with action)  --> user cannot be forced to take an action
		/// <summary>
		/// Shared core of the two-button boxes: valid and close buttons both shown, overlay as
		/// requested, and each of the three action lists filled from its own argument, with null
		/// lists skipped.
		/// </summary>
		private static PopUp CreateDialogBox(string aTitle, List<EventDelegate> aActions, List<EventDelegate> aOnCloseActions, List<EventDelegate> aCloseActions, string aValidText, bool aErrorOverlay, GameObject aPrefab)
		{
			PopUp box = CreateBox(aPrefab);
			//---For now, default pop ups include a valid button and close the page after the validation is pressed
			SetupBoxWithLayout(box, true, true, aErrorOverlay);
			SetTitle(box, aTitle);
			SetValidText(box, aValidText);
			AddValidActions(box, aActions);
			AddOnCloseActions(box, aOnCloseActions);
			AddCloseActions(box, aCloseActions);
			return box;
		}

		public static PopUp CreateDialogBox(string aTitle, string aMessage, List<EventDelegate> aActions, List<EventDelegate> aOnCloseActions = null, List<EventDelegate> aCloseActions = null, string aValidText = "", bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateDialogBox(aTitle, aActions, aOnCloseActions, aCloseActions, aValidText, aErrorOverlay, aPrefab);
			SetTextWithoutPicture(box, aMessage);
			return box;
		}

		public static void CreateDialogBox(string aTitle, string aMessage, List<EventDelegate> aActions, Texture2D aPicture, List<EventDelegate> aOnCloseActions = null, List<EventDelegate> aCloseActions = null, string aValidText = "", bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateDialogBox(aTitle, aActions, aOnCloseActions, aCloseActions, aValidText, aErrorOverlay, aPrefab);
			SetTextWithTexture(box, aMessage, aPicture);
		}

		public static void CreateDialogBox(string aTitle, string aMessage, List<EventDelegate> aActions, string aPictureURL, List<EventDelegate> aOnCloseActions = null, List<EventDelegate> aCloseActions = null, string aValidText = "", bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateDialogBox(aTitle, aActions, aOnCloseActions, aCloseActions, aValidText, aErrorOverlay, aPrefab);
			SetTextWithPictureURL(box, aMessage, aPictureURL);
		}

		public static PopUp CreateDialogBox(string aTitle, string aMessage, List<EventDelegate> aActions, UIAtlas aAtlas, string aSpriteName, List<EventDelegate> aOnCloseActions = null, List<EventDelegate> aCloseActions = null, string aValidText = "", bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateDialogBox(aTitle, aActions, aOnCloseActions, aCloseActions, aValidText, aErrorOverlay, aPrefab);
			SetTextWithSprite(box, aMessage, aAtlas, aSpriteName);
			return box;
		}

		#endregion

		/// <summary>
		/// Purchase confirmation for a shop booster. The booster's type becomes the title, its
		/// description and sprite fill the body, and the booster is stored on the box as
		/// m_selectedBooster.
		/// </summary>
		public static void CreatePurchaseBox(List<EventDelegate> aActions, ShopBooster aBooster, string aValidtext = "", GameObject aPrefab = null)
		{
			PopUp box = CreateBox(aPrefab);
			//---For now, default pop ups include a valid button and close the page after the validation is pressed
			SetupBoxWithLayout(box, true, true, true);
			SetTitle(box, aBooster.type);
			SetValidText(box, aValidtext);
			AddValidActions(box, aActions);
			SetTextWithSprite(box, aBooster.description, aBooster.atlas, aBooster.sprite);
			box.m_selectedBooster = aBooster;
		}

		/// <summary>
		/// Help boxes show only the valid button, whose added action closes the box through a
		/// lambda that captures it.
		/// </summary>
		private static PopUp CreateHelpBox(string aTitle, bool aErrorOverlay, GameObject aPrefab)
		{
			PopUp box = CreateBox(aPrefab);
			SetupBoxWithLayout(box, true, false, aErrorOverlay);
			SetTitle(box, aTitle);
			AddValidActions(box, new List<EventDelegate>(new EventDelegate[] { new EventDelegate(() =>
            {
                box.Close();
            }
            ) }));
			return box;
		}

		public static PopUp CreateHelpBox(string aTitle, string aMessage, bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateHelpBox(aTitle, aErrorOverlay, aPrefab);
			SetTextWithoutPicture(box, aMessage);
			return box;
		}

		public static PopUp CreateHelpBox(string aTitle, string aMessage, Texture2D aPicture, bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateHelpBox(aTitle, aErrorOverlay, aPrefab);
			SetTextWithTexture(box, aMessage, aPicture);
			return box;
		}

		public static PopUp CreateHelpBox(string aTitle, string aMessage, string aPictureURL, bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateHelpBox(aTitle, aErrorOverlay, aPrefab);
			SetTextWithPictureURL(box, aMessage, aPictureURL);
			return box;
		}

		public static PopUp CreateHelpBox(string aTitle, string aMessage, UIAtlas aAtlas, string aSpriteName, bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			PopUp box = CreateHelpBox(aTitle, aErrorOverlay, aPrefab);
			SetTextWithSprite(box, aMessage, aAtlas, aSpriteName);
			return box;
		}

		/// <summary>
		/// Uses the yes/no prefab and appends directly to m_validActions and m_closeActions rather
		/// than through the Add helpers, so those lists must already exist on the prefab instance.
		/// Null action lists are skipped, and no title is set, so it stays hidden.
		/// </summary>
		public static PopUp CreateYesNoBox(string aMessage, List<EventDelegate> aYesActions, List<EventDelegate> aNoActions = null)
		{
			GameObject prefab = Resources.Load("YesNoPopUpPanel") as GameObject;
			PopUp box = CreateBox(prefab);
			SetupBoxWithLayout(box, true, true, true);
			SetTextWithoutPicture(box, aMessage);
			if(aYesActions != null)
				box.m_validActions.AddRange(aYesActions);
			if(aNoActions != null)
				box.m_closeActions.AddRange(aNoActions);

			return box;
		}

		#endregion

		#region Errors

		/// <summary>
		/// Error variants fall back to the oops prefab when no prefab is passed; otherwise they
		/// behave like the matching box.
		/// </summary>
		public static PopUp CreateErrorHelpBox(string aTitle, string aMessage, bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			GameObject prefab = aPrefab != null ? aPrefab : Resources.Load(m_oopsPrefabPath) as GameObject;
			PopUp box = CreateHelpBox(aTitle, aMessage, aErrorOverlay, prefab);
			return box;
		}

		public static PopUp CreateErrorActionBox(string aTitle, string aMessage, List<EventDelegate> aActions, string aValidText = "", GameObject aPrefab = null)
		{
			GameObject prefab = aPrefab != null ? aPrefab : Resources.Load(m_oopsPrefabPath) as GameObject;
			PopUp box = CreateActionBox(aTitle, aMessage, aActions, aValidText, prefab);
			return box;
		}

		/// <summary>
		/// Uses the default prefab, not the oops one. The valid button is removed and two grid
		/// buttons are added: choice 2 first, styled as back, then choice 1, styled as valid. Each
		/// button closes the box before running its actions.
		/// </summary>
		public static PopUp CreateErrorActionBoxWithChoices(string aTitle, string aMessage, List<EventDelegate> aChoice1Actions, string aChoice1Text, List<EventDelegate> aChoice2Actions, string aChoice2Text)
		{
			PopUp box = CreateActionBox(aTitle, aMessage, null, string.Empty, null);
			box.RemoveButtonValid();
			AddButton(box, aChoice2Text, aChoice2Actions, false);
			AddButton(box, aChoice1Text, aChoice1Actions, true);
			return box;
		}

		public static PopUp CreateErrorDialogBox(string aTitle, string aMessage, List<EventDelegate> aActions, List<EventDelegate> aOnCloseActions = null, string aValidText = "", bool aErrorOverlay = false, GameObject aPrefab = null)
		{
			GameObject prefab = aPrefab != null ? aPrefab : Resources.Load(m_oopsPrefabPath) as GameObject;
			// Only valid and on-close actions are passed; the close-action list is null.
			PopUp box = CreateDialogBox(aTitle, aMessage, aActions, aOnCloseActions, null, aValidText, aErrorOverlay, prefab);
			return box;
		}

		#endregion

		#region Booster PopUp

		/// <summary>
		/// Only an exactly empty aValidText is replaced by the localized Use text; null is passed
		/// on. With no valid actions the valid button is removed. Otherwise its label is
		/// re-anchored to span 0.35 to 0.65 of the button width, with vertical offsets zeroed and
		/// font size 40.
		/// </summary>
		public static PopUp CreateBoosterHelpPopup(string aTitle, Texture2D aCornerTexture, BoosterParameters aBoosterParams, Booster aBooster, List<EventDelegate> aValidActions = null, List<EventDelegate> aOnCloseActions = null, string aValidText = "")
		{
			if (aValidText == string.Empty)
			{
                aValidText = LocalizationManager.Get("Use");
			}

			PopUp box = CreateDialogBox(aTitle, LocalizationManager.Get(aBooster.m_descKey), aValidActions, aBoosterParams.m_atlas, aBooster.m_sprite, aOnCloseActions, null, aValidText, true);
			if (aValidActions == null || aValidActions.Count <= 0)
			{
				box.RemoveButtonValid();
			}
			else
			{
				UILabel label = box.m_validButton.transform.Find("Label").GetComponent<UILabel>();
				label.leftAnchor.relative = 0.35f;
				label.rightAnchor.relative = 0.65f;
				label.topAnchor.absolute = label.bottomAnchor.absolute = 0;
				label.fontSize = 40;
			}
			box.m_checkboxDisplayBoosterDesciption.SetActive(true); // always display booster description checkbox for booster help popup

			// These child paths must exist in the prefab. The sprite is widened by 10% with
			// truncation (205 becomes 225), and its top anchor and the message font size are
			// adjusted.
			UISprite sprite = box.transform.Find("Container/Contents/OptionalSprite").GetComponent<UISprite>();
			sprite.width = (int)(sprite.width * 1.1f);
			sprite.topAnchor.relative = 0.43f;
			box.transform.Find("Container/Contents/MessageWithPicture").GetComponent<UILabel>().fontSize = 40;

			if (aCornerTexture != null)
			{
				SetCornerTexture(box, aCornerTexture);
			}
			return box;
		}

		#endregion

		/// <summary>
		/// Clears the current pop-up and, if any are queued, starts the oldest one and registers
		/// its CloseButton with AndroidKeysManager. m_instance is cleared before StartPopup;
		/// otherwise the queued pop-up would find a current pop-up and be queued again.
		/// </summary>
		public static void ClosePopUp()
		{
			if (m_WaitingPopUps.Count > 0)
			{
				m_instance = null;
				PopUp nextPopUp = m_WaitingPopUps[m_WaitingPopUps.Count - 1].GetComponent<PopUp>();
				m_WaitingPopUps.RemoveAt(m_WaitingPopUps.Count - 1);
				StartPopup(nextPopUp);
				AndroidKeysManager.PushMethod(nextPopUp.CloseButton, true);
			}
			else
			{
				m_instance = null;
			}
		}
	}
}
