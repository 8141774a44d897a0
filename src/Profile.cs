/*
 * Runs the player profile screen. Each time SwitchProfilePanel opens it, the panel is filled from
 * AccountManager.Instance.userAccount. Edits to pseudo, email, password and avatar go through
 * AccountManager, and accepted values are copied back into userAccount only from the success
 * callbacks. A second tab covers Facebook linking and the godfather and godchildren data; missing
 * godfather data is fetched once per opening and the section is redrawn when it arrives. Logout
 * and SoftLogout fire OnClickLogout before the server call and OnSuccessLogout or OnFailLogout
 * after it, while StartProcess and EndProcess bracket each profile update.
 */
using System.Collections.Generic;
using TELVOVIO.Engine;
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using TELVOVIO;
using TELVOVIO.ClanOfTheCloud;
using TELVOVIO.Engine;

public class Profile : MonoBehaviour
{
    /// <summary>
    /// Keys passed to LocalizationManager.Get; the field values are default keys, and being a
    /// serializable public field they can be set per instance in the inspector.
    /// </summary>
    [System.Serializable]
    public class LocalizationKeys
    {
        [LocalizationKey]
        public string SignOut = "SignOut2";
        [LocalizationKey]
        public string Logout = "Logout";
        [LocalizationKey]
        public string ModeEntrainementExit = "ModeEntrainementExit";
        [LocalizationKey]
        public string CantLogoutTitle = "CantLogoutTitle";
        [LocalizationKey]
        public string CantLogout = "CantLogout";
        [LocalizationKey]
        public string ProfileGodchildren = "ProfileGodchildren";
        [LocalizationKey]
        public string ProfileNoGodfather = "ProfileNoGodfather";
        [LocalizationKey]
        public string SetGodfatherFailedReenterCode = "SetGodfatherFailedReenterCode";
        [LocalizationKey]
        public string SetGodfatherFailedRetry = "SetGodfatherFailedRetry";
        [LocalizationKey]
        public string SetGodfatherFailedTitle = "SetGodfatherFailedTitle";
    }

    public Profile.LocalizationKeys localizationKeys = new Profile.LocalizationKeys();

    public UILabel ProfileEmail;
    public UILabel ProfileName;
    public UILabel ProfilePassword;
    public UILabel dreamTickets;
    public Tweener emailAlreadyExists;
    public Tweener emailBadFormat;
    public ProfileAvatar avatar;
    /// <summary>
    /// Its InHiddenState is the open or closed test used by every toggle path in this class,
    /// including the logout callbacks.
    /// </summary>
    public Tweener profilePanel;
    public Tweener godfatherPanel;
    public MenuActions menu;
    public GameObject carteFidelitePanel;
    public Tweener avatarChoosePanel;

    /// <summary>
    /// Avatar identifier the panel shows or saves; "???" marks no avatar, is ignored by
    /// OnAvatarChange and is written back by SetDefaultAvatar.
    /// </summary>
    public string avatarValue = "???";

    /// <summary>
    /// Called only after the server accepts a new avatar and userAccount.avatar has been updated,
    /// never when SaveAvatar skips an unchanged value.
    /// </summary>
    public SuccessDelegate onSaveAvatar;

    public GameObject socialPanel;

    public ModelView socialDreamModel;
    public SocialProgressBar socialProgressBar;

    public UIButton closeButton;
    public UIButton disconnectButton;
    public GameObject disconnectLabel;
    /// <summary>
    /// True from StartProcess until EndProcess, that is while a pseudo, email or password update
    /// waits for its server reply.
    /// </summary>
    public bool inProcess;

    public GameObject tabSocial;
    public GameObject tabFidelity;
    public GameObject tabBackground;

    public UILabel txtLoginDays;

    public GameObject btnCarteFidelite;

    public GameObject containerDreamTickets;

    [Serializable]
    public class DreamsTicketsItems
    {
        public GameObject shareDreamsTicketsFacebookButton;
    }

    public DreamsTicketsItems dreamsTicketsItems = new DreamsTicketsItems();

    [Serializable]
    public class Tab1
    {
        public GameObject email;
        public GameObject password;
        public GameObject socialDream;
        public GameObject ChangeAccountText;
        public UILabel versionLabel;
    }
    [Serializable]
    public class Tab2
    {
        public GameObject FacebookAccountLink;
        public GameObject FacebookFriendsList;
        public GameObject GodfatherCode;
        public GameObject Godfather;
        public GameObject Godchildren;
    }

    public Tab1 tab1 = new Tab1();
    public Tab2 tab2 = new Tab2();

    [Serializable]
    public class FacebookAccountLinkItems
    {
        public GameObject linkedFacebookAccountLabel;
        public GameObject linkFacebookButton;
        public GameObject unlinkFacebookButton;
    }

    public FacebookAccountLinkItems facebookAccountLinkItems = new FacebookAccountLinkItems();

    [Serializable]
    public class GodfatherCodeItems
    {
        public UILabel godfatherCodeLabel;
        public GameObject shareGodfatherCodeFacebookButton;
    }

    [Serializable]
    public class GodfatherItems
    {
        public ProfileAvatar avatarPrefab;
    }

    [Serializable]
    public class GodchildrenItems
    {
        public UILabel godchildrenLabel;
    }

    public GodfatherCodeItems godfatherCodeItems = new GodfatherCodeItems();
    public GodfatherItems godfatherItems = new GodfatherItems();
    public GodchildrenItems godchildrenItems = new GodchildrenItems();

    /// <summary>
    /// Indexed in step with tabObjects; Start hides the button at index 2 when IsTaltetro is false.
    /// </summary>
    public List<GameObject> tabButtons = new List<GameObject>();
    /// <summary>
    /// Index 0 is the account tab, the only one showing the disconnect button, and index 2 is the
    /// tab DisplayCarteFidelite opens.
    /// </summary>
    public List<GameObject> tabObjects = new List<GameObject>();

    /// <summary>
    /// Executed in list order at the start of Logout and SoftLogout, before the server logout
    /// request is sent.
    /// </summary>
    [HideInInspector]
    public List<EventDelegate> OnClickLogout;
    [HideInInspector]
    public List<EventDelegate> OnSuccessLogout;
    [HideInInspector]
    public List<EventDelegate> OnFailLogout;

    /// <summary>
    /// True only when no MenuActions is assigned; Start uses it to choose between hiding the third
    /// tab button and attaching the fidelity card panel, and the avatar methods skip the menu
    /// button in that case.
    /// </summary>
    public bool IsTaltetro
    {
        get
        {
            var result = false;

            if (menu == null)
            {
                result = true;
            }

            return result;
        }
    }

    void Start()
    {
        Logger.AddLog("Profile :: Start", null, string.Empty, string.Empty);

        // The card panel is looked up only in Taltetro mode, when a fidelity tab exists and no
        // panel is assigned yet.
        if (IsTaltetro == false)
        {
            tabButtons[2].SetActive(false);
        }
        else if (tabFidelity != null && carteFidelitePanel == null)
        {
            // Finds a sibling named CarteFidelitePanel, moves it into the fidelity tab at local
            // origin and gives its CarteFidelite a back-reference to this profile.
            carteFidelitePanel = transform.parent.FindChild("CarteFidelitePanel").gameObject;
            if (carteFidelitePanel != null)
            {
                carteFidelitePanel.transform.parent = tabFidelity.transform;
                carteFidelitePanel.transform.localPosition = new Vector3(0, 0, 0);
                carteFidelitePanel.GetComponent<CarteFidelite>().profile = this;

                UIWidget container = carteFidelitePanel.GetComponent<CarteFidelite>().container.GetComponent<UIWidget>();
                // Anchors the card container to the tab background, with each relative value a
                // fraction of that background, e.g. the left edge at 0.154 and the right edge at
                // 0.856 of its width.
                container.SetAnchor(tabBackground);
                container.leftAnchor.relative = 0.154f;
                container.rightAnchor.relative = 0.856f;
                container.topAnchor.relative = 0.168f;
                container.bottomAnchor.relative = 0.884f;
            }
        }

        if (tab1.versionLabel != null)
        {
            tab1.versionLabel.text = "v" + AccountManager.Instance.gameVersionParameters.bundleVersion;
        }
        
        tab1.socialDream.SetActive(true);

        // The godfather code form starts hidden without a tween and is shown only by
        // DisplayGodfatherCodeForm.
        godfatherPanel.Hide(true);
    }

    /// <summary>
    /// Locks the panel for a server request by turning off close, disconnect and the field
    /// colliders, so no second edit or close can start; OnResultProcess calls EndProcess on both
    /// outcomes.
    /// </summary>
    void StartProcess()
    {
        inProcess = true;
        closeButton.isEnabled = false;
        disconnectButton.isEnabled = false;
        disconnectLabel.SetActive(false);

        avatar.GetComponent<Collider>().enabled = false;
        ProfileName.transform.parent.GetComponent<Collider>().enabled = false;
        ProfileEmail.transform.parent.GetComponent<Collider>().enabled = false;
        ProfilePassword.transform.parent.GetComponent<Collider>().enabled = false;
    }

    void EndProcess()
    {
        inProcess = false;
        closeButton.isEnabled = true;
        disconnectButton.isEnabled = true;
        disconnectLabel.SetActive(true);

        avatar.GetComponent<UIButton>().isEnabled = true;
        ProfileName.transform.parent.GetComponent<Collider>().enabled = true;
        ProfileEmail.transform.parent.GetComponent<Collider>().enabled = true;
        ProfilePassword.transform.parent.GetComponent<Collider>().enabled = true;
    }

    public void SetLogoutFunctions()
    {

    }

    /// <summary>
    /// Does nothing unless Start attached a card panel; otherwise opens the profile panel if
    /// hidden, then switches to the third tab.
    /// </summary>
    public void DisplayCarteFidelite()
    {
        if (carteFidelitePanel != null)
        {
            if (profilePanel.InHiddenState)
                SwitchProfilePanel();
            OnClickTab(tabObjects[2]);
        }

    }

    /// <summary>
    /// Applies a choice from the avatar picker: saves it to the server when it differs, schedules
    /// the display reload, and clears the picture loader's current texture.
    /// </summary>
    public void SetAvatar(string file)
    {
        avatarValue = file;
        SaveAvatar();
        OnAvatarChange();
        avatar.GetPictureLoader().textureWidget.mainTexture = null;
    }

    /// <summary>
    /// Offline, only a not-connected help box appears. Online, the picker is shown at full alpha,
    /// its Close is pushed on the Android back-key stack, and the profile panel is toggled.
    /// </summary>
    public void ChangeAvatar()
    {
        if (OfflineModeManager.IsOffline() == false)
        {
            avatarChoosePanel.Show(false);
            AndroidKeysManager.PushMethod(avatarChoosePanel.GetComponent<AvatarChoose>().Close, true);
            avatarChoosePanel.GetComponent<UIWidget>().alpha = 1;

            profilePanel.Toggle(false);
        }
        else
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
        }
    }

    /// <summary>
    /// Debounces loading: each call cancels a pending LoadAvatar and reschedules it 1 s later, so
    /// three changes 0.3 s apart give one load about 1 s after the last. The loading indicator
    /// turns on at once.
    /// </summary>
    public void OnAvatarChange()
    {
        if (avatarValue == "???") return;

        avatar.GetLoading().SetActive(true);
        CancelInvoke("LoadAvatar");
        Invoke("LoadAvatar", 1f);
    }

    /// <summary>
    /// Resets to the "???" marker and the default picture on the profile avatar and, when a menu
    /// exists, on the menu avatar button.
    /// </summary>
    void SetDefaultAvatar()
    {
        avatarValue = "???";
        avatar.SetDefaultAvatar();
        if (menu != null)
        {
            menu.avatarButton.SetDefaultAvatar();
        }
    }

    /// <summary>
    /// Reached through Invoke from OnAvatarChange, or directly when the panel opens with a
    /// different account avatar.
    /// </summary>
    void LoadAvatar()
    {
        avatar.SetAvatar(avatarValue);
        if (menu != null)
        {
            menu.avatarButton.SetAvatar(avatarValue);
        }
    }

    /// <summary>
    /// Sends the avatar under the "AV" profile field only when an account exists and its stored
    /// avatar differs; the value is cast to ObscuredString for that comparison.
    /// </summary>
    void SaveAvatar()
    {
        if (AccountManager.Instance == null || AccountManager.Instance.userAccount == null || AccountManager.Instance.userAccount.avatar == (ObscuredString)avatarValue)
        {
            return;
        }

        AccountManager.Instance.UpdateProfilePropertyField("AV", avatarValue, OnSuccessSaveAvatar, OnErrorSaveAvatar);
    }

    /// <summary>
    /// The local copy changes only here, after the server accepted the value, so after a failed
    /// save userAccount.avatar still differs and the next SetAvatar sends again.
    /// </summary>
    void OnSuccessSaveAvatar()
    {
        if (AccountManager.Instance == null || AccountManager.Instance.userAccount == null)
        {
            return;
        }

        AccountManager.Instance.userAccount.avatar = avatarValue;

        if (onSaveAvatar != null)
        {
            onSaveAvatar();
        }
    }

    void OnErrorSaveAvatar(string _errorMessage)
    {
        ErrorHandler.AddErrorData("errmsg", _errorMessage);
        ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantUpdateProfileTitle), _errorMessage);
    }


    /// <summary>
    /// Sets the default text of the pseudo and email inputs from the account; the panel is
    /// activated for the lookups and its earlier active state is restored afterwards.
    /// </summary>
    void InitUIInputs()
    {
        bool active = profilePanel.gameObject.activeSelf;

        profilePanel.gameObject.SetActive(true);

        ProfileName.GetComponentInParent<UIInput>().defaultText = AccountManager.Instance.userAccount.pseudo;
        ProfileEmail.GetComponentInParent<UIInput>().defaultText = AccountManager.Instance.userAccount.email;

        profilePanel.gameObject.SetActive(active);
    }

    /// <summary>
    /// When OfflineModeManager.IsTalteTro is false and the player is anonymous, or the account is
    /// marked anonymous, a sign-out confirmation replaces the profile panel; closing it pushes
    /// ShowConfirmLogout on the back-key stack.
    /// </summary>
    public void OnClickProfileButton()
    {
        if (AnalyticsManager.Instance != null)
        {
            AnalyticsManager.Instance.OpenPageEvents("Profile (MenuScene)");
        }

        if ((OfflineModeManager.IsTalteTro() == false && OfflineModeManager.IsAnonymous()) || AccountManager.Instance.isAnonymous)
        {
            PopUp popup = PopUpTools.CreateYesNoBox(LocalizationManager.Get(localizationKeys.SignOut), new List<EventDelegate>()
			{
				new EventDelegate(Logout)
			});
            PopUpTools.AddCloseAction(popup, new EventDelegate(() =>
            {
                AndroidKeysManager.PushMethod(ShowConfirmLogout, true);
            }));
        }
        else
        {
            SwitchProfilePanel();
        }
    }

    public void DisplaySocialPanel()
    {
        PopUpTools.CreateDialogBox(Localization.Get("SocialDreamTitle"), string.Empty, null, null, null, "OK", true, socialPanel);
    }

    public void ToggleProfilePanel()
    {
        SwitchProfilePanel();
    }

    public void SwitchProfilePanel()
    {
        SwitchProfilePanel(false);
    }

    /// <summary>
    /// Toggles on profilePanel.InHiddenState. Opening refreshes every field and section from
    /// userAccount and registers this method on the Android back-key stack; closing removes that
    /// entry and drops unsubmitted edits.
    /// </summary>
    public void SwitchProfilePanel(bool withoutTweens)
    {
        if (profilePanel.InHiddenState)
        {
            AndroidKeysManager.PushMethod(SwitchProfilePanel, true);

            // Display only the first tab.
            foreach (GameObject tab in tabObjects)
            {
                tab.SetActive((tab == tabObjects[0]));
            }

            disconnectButton.gameObject.SetActive(true);
            disconnectLabel.SetActive(true);

            containerDreamTickets.SetActive(false);

            if (txtLoginDays != null)
            {
                txtLoginDays.text = AccountManager.Instance.userAccount.compteurCarteFidelite.ToString();
            }
            
            // Reloads only when the account holds a real avatar that differs from avatarValue; an
            // empty or "???" account value resets to the default picture.
            if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.avatar) && AccountManager.Instance.userAccount.avatar != (ObscuredString)"???")
            {
                if ((ObscuredString)avatarValue != AccountManager.Instance.userAccount.avatar)
                {
                    avatarValue = AccountManager.Instance.userAccount.avatar;
                    LoadAvatar();
                }
            }
            else
            {
                SetDefaultAvatar();
            }

            // Placeholders appear when the account has no email or pseudo.
            if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.email))
            {
                ProfileEmail.text = AccountManager.Instance.userAccount.email;
            }
            else
            {
                ProfileEmail.text = "[Email]";
            }
            if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.pseudo))
            {
                ProfileName.text = AccountManager.Instance.userAccount.pseudo;
            }
            else
            {
                ProfileName.text = "[Pseudo]";
            }

            CheckEnableTab1Email();
            CheckEnableTab1Password();
            CheckEnableSocialProgressBar();
            CheckDisplayTab2FacebookAccountLink();
            CheckDisplayTab2FacebookFriendsList();
            // Passing true allows one fetch of missing godfather data; the callbacks call back
            // with false, so the fetch is not repeated.
            CheckDisplayTab2GodfatherCode(true);
            CheckDisplayTab2Godfather(true);
            CheckDisplayTab2Godchildren();

            profilePanel.Show(withoutTweens);

            InitUIInputs();

            avatar.GetComponent<UIButton>().enabled = true;

            // Online only: once CheckCurrentContest completes, the contest's title, description
            // and media URL are copied into a new Dream that the social dream view displays.
            if (AccountManager.Instance != null && socialDreamModel != null && !TELVOVIO.Engine.OfflineModeManager.IsOffline())
            {
                Dream socialDream = new Dream();
                AccountManager.Instance.CheckCurrentContest(delegate()
				{
					socialDream.titleLocalization = AccountManager.Instance.currentContest.titleLocalization;
                socialDream.descriptionLocalization = AccountManager.Instance.currentContest.descriptionLocalization;
                socialDream.mediaURL = AccountManager.Instance.currentContest.mediaURL;
                socialDreamModel.SetModel(socialDream);
            });
            }

            return;
        }

        // Closing path: the back key no longer targets this panel.
        AndroidKeysManager.RemoveMethod(SwitchProfilePanel);

        // Clears the bad-format warning and red tint, then restores labels from the account and
        // empties the Email and Pseudo inputs, so an unsubmitted edit is discarded.
        if (emailBadFormat.state == Tweener.State.Showing || emailBadFormat.state == Tweener.State.Shown)
        {
            emailBadFormat.Hide(false);
        }

        ProfileEmail.transform.parent.transform.Find("Background").GetComponent<UISprite>().color = Color.white;

        // Reset Modified field
        ProfileEmail.text = AccountManager.Instance.userAccount.email;
        ProfileEmail.transform.parent.transform.parent.Find("Email").GetComponent<UIInput>().value = string.Empty;

        ProfileName.text = AccountManager.Instance.userAccount.pseudo;
        ProfileName.transform.parent.transform.parent.Find("Pseudo").GetComponent<UIInput>().value = string.Empty;

        profilePanel.Hide(withoutTweens);
    }

    /// <summary>
    /// Email editing is turned off for accounts logged in with Facebook; nothing changes if
    /// tab1.email lacks either the UIInput or the BoxCollider.
    /// </summary>
    public void CheckEnableTab1Email()
    {
        var emailInput = tab1.email.GetComponent<UIInput>();
        var emailCollider = tab1.email.GetComponent<BoxCollider>();

        if (emailInput != null && emailCollider != null)
        {
            emailInput.enabled = !AccountManager.Instance.userAccount.loggedInWithFacebook;
            emailCollider.enabled = !AccountManager.Instance.userAccount.loggedInWithFacebook;
        }
    }

    /// <summary>
    /// Same rule as CheckEnableTab1Email, applied to the password field.
    /// </summary>
    public void CheckEnableTab1Password()
    {
        var passwordInput = tab1.password.GetComponent<UIInput>();
        var passwordCollider = tab1.password.GetComponent<BoxCollider>();

        if (passwordInput != null && passwordCollider != null)
        {
            passwordInput.enabled = !AccountManager.Instance.userAccount.loggedInWithFacebook;
            passwordCollider.enabled = !AccountManager.Instance.userAccount.loggedInWithFacebook;
        }
    }

    /// <summary>
    /// contestIsActive is fixed at false, so the bar is shown exactly when the game is online.
    /// </summary>
    public void CheckEnableSocialProgressBar()
    {
        bool contestIsActive = false;

        socialProgressBar.gameObject.SetActive(!OfflineModeManager.IsOffline() && !contestIsActive);
    }

    /// <summary>
    /// Three states: Facebook-login accounts hide the whole link section; otherwise it shows as
    /// linked (label plus unlink button) or unlinked (link button only), depending on
    /// linkedFacebookAccount.
    /// </summary>
    public void CheckDisplayTab2FacebookAccountLink()
    {
        if (AccountManager.Instance.userAccount.loggedInWithFacebook)
        {
            tab2.FacebookAccountLink.SetActive(false);
            FacebookAccountDisabled();
        }
        else
        {
            tab2.FacebookAccountLink.SetActive(true);

            if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.linkedFacebookAccount))
            {
                FacebookAccountLinked();
            }
            else
            {
                FacebookAccountUnlinked();
            }
        }
    }

    public void CheckDisplayTab2FacebookFriendsList()
    {
        // The friends list is hidden in every case.
        tab2.FacebookFriendsList.SetActive(false);
    }

    /// <summary>
    /// With a code, the section shows it; without, it is hidden and, when allowed,
    /// GetAndFillGodfatherCode is asked to fill it, after which this runs again with false, so each
    /// call with true starts at most one fetch.
    /// </summary>
    public void CheckDisplayTab2GodfatherCode(bool _tryToGetCodeIfMissing)
    {
        if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.godfatherCode))
        {
            tab2.GodfatherCode.SetActive(true);
            godfatherCodeItems.godfatherCodeLabel.text = AccountManager.Instance.userAccount.godfatherCode;
        }
        else
        {
            tab2.GodfatherCode.SetActive(false);
            godfatherCodeItems.godfatherCodeLabel.text = string.Empty;

            if (_tryToGetCodeIfMissing)
            {
                AccountManager.Instance.GetAndFillGodfatherCode(delegate()
				{
					CheckDisplayTab2GodfatherCode(false);
				});
            }
        }
    }

    /// <summary>
    /// The section is always active: at full alpha with the godfather's avatar when one is set,
    /// otherwise dimmed to 0.3 with the default avatar. A missing profile property is fetched once,
    /// then this reruns with false.
    /// </summary>
    public void CheckDisplayTab2Godfather(bool _tryToGetProfilePropertyIfMissing)
    {
        if (!string.IsNullOrEmpty(AccountManager.Instance.userAccount.godfather))
        {
            tab2.Godfather.SetActive(true);
            tab2.Godfather.GetComponent<UIWidget>().alpha = 1;

            if (AccountManager.Instance.userAccount.godfatherProfileProperty != null)
            {
                godfatherItems.avatarPrefab.SetAvatar(AccountManager.Instance.userAccount.godfatherProfileProperty.AV);
            }
            else if (_tryToGetProfilePropertyIfMissing)
            {
                AccountManager.Instance.GetAndFillGodfatherProfileProperty(delegate()
				{
					CheckDisplayTab2Godfather(false);
				});
            }
        }
        else
        {
            tab2.Godfather.SetActive(true);
            tab2.Godfather.GetComponent<UIWidget>().alpha = 0.3f;

            godfatherItems.avatarPrefab.SetDefaultAvatar();
        }
    }

    /// <summary>
    /// Formats the ProfileGodchildren text with the array length, e.g. 3 entries pass 3; a null
    /// array passes 0 and dims the section to 0.3, while an empty non-null array passes 0 at full
    /// alpha.
    /// </summary>
    public void CheckDisplayTab2Godchildren()
    {
        if (AccountManager.Instance.userAccount.godchildren != null)
        {
            tab2.Godchildren.SetActive(true);
            tab2.Godchildren.GetComponent<UIWidget>().alpha = 1;

            godchildrenItems.godchildrenLabel.text = string.Format(LocalizationManager.Get(localizationKeys.ProfileGodchildren), AccountManager.Instance.userAccount.godchildren.Length);
        }
        else
        {
            tab2.Godchildren.SetActive(true);
            tab2.Godchildren.GetComponent<UIWidget>().alpha = 0.3f;

            godchildrenItems.godchildrenLabel.text = string.Format(LocalizationManager.Get(localizationKeys.ProfileGodchildren), 0);
        }
    }

    /// <summary>
    /// Hides the linked label and both buttons; chosen for accounts logged in with Facebook.
    /// </summary>
    public void FacebookAccountDisabled()
    {
        facebookAccountLinkItems.linkedFacebookAccountLabel.SetActive(false);
        facebookAccountLinkItems.linkFacebookButton.SetActive(false);
        facebookAccountLinkItems.unlinkFacebookButton.SetActive(false);
    }

    /// <summary>
    /// Offline, it only shows a help box. Online, the link button is hidden while the request runs
    /// and a loading box is requested with a 0.5 s delay. Both outcomes close that box; success
    /// shows the linked state, failure restores the button and shows the error. onError receives
    /// null, not the message.
    /// </summary>
    public void FacebookLink(SuccessDelegate onSuccess = null, ErrorDelegate onError = null)
    {
        if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
            return;
        }

        facebookAccountLinkItems.linkFacebookButton.SetActive(false);

        PopUpToolsManager.CreateBoxCall popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.LinkingPending), 0.5f);

        AccountManager.Instance.FacebookLink(delegate()
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
			FacebookAccountLinked();

			if (onSuccess != null)
			{
				onSuccess.Invoke();
			}
		},
		
		delegate(string _errorMessage)
		{
            PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
            facebookAccountLinkItems.linkFacebookButton.SetActive(true);

            ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantFacebookLinkTitle), _errorMessage);

			if (onError != null)
			{
				onError(null);
			}
		});
    }

    public void FacebookAccountLinked()
    {
        facebookAccountLinkItems.linkedFacebookAccountLabel.SetActive(true);
        facebookAccountLinkItems.linkFacebookButton.SetActive(false);
        facebookAccountLinkItems.unlinkFacebookButton.SetActive(true);
    }

    /// <summary>
    /// Mirrors FacebookLink for unlinking: the unlink button is hidden while pending and restored
    /// on failure, and success switches to the unlinked state.
    /// </summary>
    public void FacebookUnlink(SuccessDelegate onSuccess = null, ErrorDelegate onError = null)
    {
        if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
            return;
        }

        facebookAccountLinkItems.unlinkFacebookButton.SetActive(false);

        PopUpToolsManager.CreateBoxCall popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.UnlinkingPending), 0.5f);

        AccountManager.Instance.FacebookUnlink(delegate()
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
			FacebookAccountUnlinked();

			if (onSuccess != null)
			{
				onSuccess.Invoke();
			}
		},
		
		delegate(string _errorMessage)
		{
            PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
            facebookAccountLinkItems.unlinkFacebookButton.SetActive(true);

            ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantFacebookUnlinkTitle), _errorMessage);

			if (onError != null)
			{
				onError(null);
			}
		});
    }

    public void FacebookAccountUnlinked()
    {
        facebookAccountLinkItems.linkedFacebookAccountLabel.SetActive(false);
        facebookAccountLinkItems.linkFacebookButton.SetActive(true);
        facebookAccountLinkItems.unlinkFacebookButton.SetActive(false);
    }

    /// <summary>
    /// Needs a Facebook login or a linked account; otherwise FacebookAskLink receives the share
    /// button, FacebookLink and this method, and no publish request is sent. The share button is
    /// hidden first and shown again in both publish callbacks.
    /// </summary>
    public void FacebookPublishGodfatherCode()
    {
        if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
            return;
        }

        godfatherCodeItems.shareGodfatherCodeFacebookButton.SetActive(false);

        if (!AccountManager.Instance.userAccount.loggedInWithFacebook && string.IsNullOrEmpty(AccountManager.Instance.userAccount.linkedFacebookAccount))
        {
            AccountManager.Instance.FacebookAskLink(godfatherCodeItems.shareGodfatherCodeFacebookButton, FacebookLink, FacebookPublishGodfatherCode);
            return;
        }

        PopUpToolsManager.CreateBoxCall popupCall = PopUpToolsManager.Instance.CreateDelayedLoadingBox(LocalizationManager.Get(AccountManager.Instance.localizationKeys.PublishingPending), 0.5f);

        AccountManager.Instance.FacebookPublishGodfatherCode(delegate(int _publishDone)
		{
			PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
			godfatherCodeItems.shareGodfatherCodeFacebookButton.SetActive(true);
		},
		
		delegate(string _errorMessage)
		{
            PopUpToolsManager.Instance.CancelOrClosePopUp(popupCall);
            godfatherCodeItems.shareGodfatherCodeFacebookButton.SetActive(true);

            ErrorHandler.AddErrorData("errmsg", _errorMessage);
            ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantFacebookPublishTitle), _errorMessage);
        });
    }

    /// <summary>
    /// Anonymous players outside Taltetro mode see the ModeEntrainementExit text instead of Logout.
    /// Yes runs Logout; when the popup closes, this method goes back on the Android back-key stack.
    /// </summary>
    public void ShowConfirmLogout()
    {
        var message = LocalizationManager.Get(localizationKeys.Logout);
        if (OfflineModeManager.IsTalteTro() == false && OfflineModeManager.IsAnonymous())
            message = LocalizationManager.Get(localizationKeys.ModeEntrainementExit);
        PopUp popup = PopUpTools.CreateYesNoBox(message, new List<EventDelegate>()
		{
			new EventDelegate(Logout)
		});
        PopUpTools.AddCloseAction(popup, new EventDelegate(() =>
        {

            AndroidKeysManager.PushMethod(ShowConfirmLogout, true);
        }));
    }

    /// <summary>
    /// Clears the bad-format warning and the red background as soon as the email text changes.
    /// </summary>
    public void OnEmailChange()
    {
        if (emailBadFormat.state == Tweener.State.Showing || emailBadFormat.state == Tweener.State.Shown)
        {
            emailBadFormat.Hide(false);
        }

        ProfileEmail.transform.parent.transform.Find("Background").GetComponent<UISprite>().color = Color.white;
    }

    /// <summary>
    /// Show is called only when the warning is neither showing nor shown; the field background is
    /// tinted red either way.
    /// </summary>
    void ShowEmailBadFormat()
    {
        if (emailBadFormat.state != Tweener.State.Showing && emailBadFormat.state != Tweener.State.Shown)
        {
            emailBadFormat.Show(false);
        }

        ProfileEmail.transform.parent.transform.Find("Background").GetComponent<UISprite>().color = Color.red;
    }

    public void OnSubmitLabel(UILabel label)
    {
        if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));

            ProfileName.text = AccountManager.Instance.userAccount.pseudo;
            ProfileName.transform.parent.transform.parent.Find("Pseudo").GetComponent<UIInput>().value = string.Empty;
            return;
        }
        else if (label == ProfileName && (ObscuredString)ProfileName.text != AccountManager.Instance.userAccount.pseudo && ProfileName.text.Length > 0)
        {
            SetProfileField("PS", ProfileName.text, label);
        }
        else if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));

            ProfileEmail.text = AccountManager.Instance.userAccount.email;
            ProfileEmail.transform.parent.transform.parent.Find("Email").GetComponent<UIInput>().value = string.Empty;
            return;
        }
        else if (label == ProfileEmail && (ObscuredString)ProfileEmail.text.ToLowerInvariant() != AccountManager.Instance.userAccount.email && ProfileEmail.text.Length > 0)
        {
            if (LoginFormManager.Instance.IsValidMailAddress(ProfileEmail.text.ToLowerInvariant()))
            {
                SetNewEmail(ProfileEmail.text.ToLowerInvariant());
            }
            else
            {
                ShowEmailBadFormat();
            }
        }
        else if (OfflineModeManager.IsOffline())
        {
            PopUpTools.CreateHelpBox(null, LocalizationManager.Get(OfflineModeManager.Instance.localizationKeys.OfflineModeErrorNotConnected));
            return;
        }
        else if (label == ProfilePassword && ProfilePassword.text.Length > 0)
        {
            StartProcess();

            // Closed later by CloseLoadingPopup, which OnResultProcess schedules.
            TELVOVIO.Engine.PopUpTools.CreateLoadingBox(Localization.Get(AccountManager.Instance.localizationKeys.Updating));

            // The password comes from the parent UIInput value, not the label text; the label
            // passed on success matches no account field in OnResultProcess.
            AccountManager.Instance.SetNewPassword(label.GetComponentInParent<UIInput>().value, delegate()
			{
                OnResultProcess(Time.time, label);
            }, delegate (string _errorMessage)
            {
                OnResultProcess(Time.time, _errorMessage);
            });
        }
    }

    /// <summary>
    /// Two steps: AccountManager.SetNewEmail runs first, and only if it succeeds is the address
    /// stored as the "UE" profile field through SetProfileField. A first-step failure shows its
    /// error before StartProcess has run.
    /// </summary>
    void SetNewEmail(string emailValue)
    {
        if (!StringExtensions.IsNullOrEmpty(emailValue))
        {
            AccountManager.Instance.SetNewEmail(emailValue, delegate ()
            {
                SetProfileField("UE", emailValue, ProfileEmail);
            }, delegate (string _errorMessage)
            {
                ErrorHandler.AddErrorData("errmsg", _errorMessage);
                ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantUpdateProfileTitle), _errorMessage);
            });
        }
    }

    /// <summary>
    /// Skipped for an empty key. Otherwise it locks the panel, shows the updating box and sends the
    /// field; the label passed on success tells OnResultProcess which account field to update.
    /// </summary>
    void SetProfileField(string profileKey, string profileValue, UILabel label)
    {
        if (!StringExtensions.IsNullOrEmpty(profileKey))
        {
            StartProcess();

            TELVOVIO.Engine.PopUpTools.CreateLoadingBox(Localization.Get(AccountManager.Instance.localizationKeys.Updating));

            AccountManager.Instance.UpdateProfilePropertyField(profileKey, profileValue, delegate ()
            {
                OnResultProcess(Time.time, label);
            }, delegate (string _errorMessage)
            {
                OnResultProcess(Time.time, _errorMessage);
            });
        }
    }

    /// <summary>
    /// Closes the loading box 0.5 s minus the time since processStartTime, so a start equal to the
    /// current Time.time gives 0.5 s and one 0.2 s earlier gives 0.3 s. A null or non-string result
    /// is success, copying pseudo or lowercased email from the matching label; a string is an error
    /// message. EndProcess runs either way.
    /// </summary>
    void OnResultProcess(float processStartTime, object _result = null)
    {
        Invoke("CloseLoadingPopup", 0.5f - (Time.time - processStartTime));

        if (_result == null || _result is string == false)
        {
            if (_result == ProfileName)
            {
                AccountManager.Instance.userAccount.pseudo = ProfileName.text;
            }
            else if (_result == ProfileEmail)
            {
                AccountManager.Instance.userAccount.email = ProfileEmail.text.ToLowerInvariant();
                ProfileEmail.text = ProfileEmail.text.ToLowerInvariant();
            }
        }
        else
        {
            ErrorHandler.AddErrorData("errmsg", _result.ToString());
            ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(AccountManager.Instance.localizationKeys.CantUpdateProfileTitle), _result.ToString());
        }
        EndProcess();
    }

    /// <summary>
    /// Invoked by name from OnResultProcess; passes null to CancelOrClosePopUp rather than a
    /// specific popup call.
    /// </summary>
    void CloseLoadingPopup()
    {
        TELVOVIO.Engine.PopUpToolsManager.Instance.CancelOrClosePopUp(null);

    }

    /// <summary>
    /// Fires OnClickLogout, closes the panel without tweens unless the player is anonymous, then
    /// asks AccountManager to log out; replies arrive in DelegateSuccessLogout or
    /// DelegateFailLogout.
    /// </summary>
    public void Logout()
    {
        if (OnClickLogout != null)
        {
            foreach (EventDelegate e in OnClickLogout)
            {
                e.Execute();
            }
        }

        if (!OfflineModeManager.IsAnonymous())
        {
            SwitchProfilePanel(true);
        }
        AccountManager.Instance.Logout(DelegateSuccessLogout, DelegateFailLogout, true);
    }

    /// <summary>
    /// Same as Logout, but leaves the profile panel as it is.
    /// </summary>
    public void SoftLogout()
    {
        if (OnClickLogout != null)
        {
            foreach (EventDelegate e in OnClickLogout)
            {
                e.Execute();
            }
        }
        AccountManager.Instance.Logout(DelegateSuccessLogout, DelegateFailLogout, true);
    }

    /// <summary>
    /// Clears the autologin prefs, deactivates the panel object, runs the closing branch of
    /// SwitchProfilePanel if the panel still counts as shown, and only then fires OnSuccessLogout.
    /// </summary>
    protected void DelegateSuccessLogout()
    {
        AccountManager.Instance.DeleteAutologinPlayerPrefs();

        profilePanel.gameObject.SetActive(false);

        if (!profilePanel.InHiddenState)
            SwitchProfilePanel();

        if (OnSuccessLogout != null)
        {
            foreach (EventDelegate e in OnSuccessLogout)
            {
                e.Execute();
            }
        }
    }

    /// <summary>
    /// Shows the error dialog with no extra actions, fires OnFailLogout, then closes the panel
    /// without tweens if it is still shown.
    /// </summary>
    protected void DelegateFailLogout(string _errorMessage)
    {
        PopUpTools.CreateErrorDialogBox(LocalizationManager.Get(localizationKeys.CantLogoutTitle), _errorMessage, new List<EventDelegate>());

        if (OnFailLogout != null)
        {
            foreach (EventDelegate e in OnFailLogout)
            {
                e.Execute();
            }
        }

        if (!profilePanel.InHiddenState)
            SwitchProfilePanel(true);
    }

    public void FailLogout()
    {

    }

    /// <summary>
    /// The activeSelf checks run before the loop activates the chosen tab, so the godfather prompt
    /// (online only) and the card display fire when switching to those tabs, not when clicking one
    /// already open. Only the first tab shows the disconnect button and label.
    /// </summary>
    public void OnClickTab(GameObject pTabObject)
    {
        if (pTabObject == tabSocial && pTabObject.activeSelf == false && OfflineModeManager.IsOffline() == false)
        {
            CheckAskGodfatherCode();
        }
        if (pTabObject == tabFidelity && pTabObject.activeSelf == false)
        {
            carteFidelitePanel.GetComponent<CarteFidelite>().Display();
        }
        foreach (GameObject tab in tabObjects)
        {
            tab.SetActive((tab == pTabObject));
        }

        disconnectButton.gameObject.SetActive(pTabObject == tabObjects[0]);
        disconnectLabel.SetActive(pTabObject == tabObjects[0]);
    }

    /// <summary>
    /// Only for accounts without a godfather, and only while server time is before registerTime
    /// plus godfatherMaturityDays: with 7 days and registration on the 1st, the 5th prompts and the
    /// 9th does not. A server-time error is shown instead.
    /// </summary>
    private void CheckAskGodfatherCode()
    {
        if (string.IsNullOrEmpty(AccountManager.Instance.userAccount.godfather))
        {
            AccountManager.Instance.ServerTime(delegate(DateTime _serverTime)
			{
				DateTime maturityDate = CloudBuilderManager.IsoStringToDateTime(AccountManager.Instance.userAccount.registerTime).Add(new TimeSpan(AccountManager.Instance.godfatherMaturityDays, 0, 0, 0));
				
				if (DateTime.Compare(_serverTime, maturityDate) < 0)
				{
					AskGodfatherCode();
				}
			}, 

			delegate(string _errorMessage)
			{
                ErrorHandler.AddErrorData("errmsg", _errorMessage);
                ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(CloudBuilderManager.Instance.localizationKeys.CotcErrorTitle), _errorMessage);
            });
        }
    }

    /// <summary>
    /// Yes opens the code form; no callback is given for the other answer.
    /// </summary>
    void AskGodfatherCode()
    {
        List<EventDelegate> successCallbacks = new List<EventDelegate>();
        successCallbacks.Add(new EventDelegate(delegate()
		{
			DisplayGodfatherCodeForm();
		}));

        PopUpTools.CreateYesNoBox(LocalizationManager.Get(localizationKeys.ProfileNoGodfather), successCallbacks);
    }

    /// <summary>
    /// Shows the form with an empty input, discarding any earlier entry.
    /// </summary>
    void DisplayGodfatherCodeForm()
    {
        godfatherPanel.Show(false);

        UIInput inputField = godfatherPanel.GetComponentInChildren<UIInput>();
        inputField.value = string.Empty;


    }

    public void CancelSetGodfather()
    {
        godfatherPanel.Hide(false);
    }

    /// <summary>
    /// Submits the input text and hides the form right away, without waiting for the reply; a
    /// failure later reopens the form or offers a retry.
    /// </summary>
    public void ValidSetGodfather()
    {
        UIInput inputField = godfatherPanel.GetComponentInChildren<UIInput>();

        SetGodfather(inputField.value);

        godfatherPanel.Hide(false);
    }

    /// <summary>
    /// Success redraws the godfather section, allowing one profile-property fetch. The error
    /// "unknownGodfatherCode" offers to re-enter the code; any other error offers a retry with the
    /// same code.
    /// </summary>
    public void SetGodfather(string _godfatherCode)
    {
        AccountManager.Instance.SetGodfatherRegistering(_godfatherCode, "com.ralverex.ralverex.YOUR_DOMAIN_ID", 
            delegate()
            {
                CheckDisplayTab2Godfather(true);
            }, 

            delegate(string _errorMessage)
            {
                if (_errorMessage == "unknownGodfatherCode")
                {
                    SetGodfatherFailedReenterCode(_godfatherCode);
                }
                else
                {
                    SetGodfatherFailedRetry(_godfatherCode, _errorMessage);
                }
            });
    }

    /// <summary>
    /// Retry calls SetGodfather again with the same code, so another failure comes back here; the
    /// other choice has no callback.
    /// </summary>
    void SetGodfatherFailedRetry(string _godfatherCode, string _errorMessage)
    {
        List<EventDelegate> successCallbacks = new List<EventDelegate>();
        successCallbacks.Add(new EventDelegate(delegate()
        {
            SetGodfather(_godfatherCode);
        }));

        ErrorHandler.AddErrorData("errmsg", _errorMessage);
        ErrorHandler.DisplayMessageWithChoices(LocalizationManager.Get(localizationKeys.SetGodfatherFailedTitle).ToUpper(), 
            LocalizationManager.Get(localizationKeys.SetGodfatherFailedRetry), 
            successCallbacks, 
            LocalizationManager.Get(AccountManager.Instance.localizationKeys.Retry),
            null,
            LocalizationManager.Get(AccountManager.Instance.localizationKeys.No));
    }

    /// <summary>
    /// Yes reopens the code form with an empty input.
    /// </summary>
    void SetGodfatherFailedReenterCode(string _godfatherCode)
    {
        List<EventDelegate> successCallbacks = new List<EventDelegate>();
        successCallbacks.Add(new EventDelegate(delegate()
        {
            DisplayGodfatherCodeForm();
        }));

        ErrorHandler.DisplayMessageWithChoices(LocalizationManager.Get(localizationKeys.SetGodfatherFailedTitle).ToUpper(), 
            LocalizationManager.Get(localizationKeys.SetGodfatherFailedReenterCode), 
            successCallbacks, 
            LocalizationManager.Get(AccountManager.Instance.localizationKeys.Yes),
            null,
            LocalizationManager.Get(AccountManager.Instance.localizationKeys.No));
    }
}
