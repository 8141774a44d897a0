/*
 * Drives the crystal info popup, which has two display paths chosen in Start. On iPhone, or for an
 * anonymous account, everything is hidden and the popup is built from a remote key-value JSON
 * entry. It loads a background picture, localized texts and a list of click actions. Otherwise it
 * shows local crystal progress and dream-token state from AccountManager and DreamManager.
 * OnClickOnPopup follows the same platform/anonymous split: it runs the remotely configured
 * actions or opens a website page, then always closes the popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TELVOVIO;
using TELVOVIO.Engine;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_Models;
using LitJson;

public class CrystalInfosPopup : BaseMonoBehaviour
{
    [Serializable]
    public class LocalizationKeys
    {
        [LocalizationKey]
        public string PlayerResourcesInfosTokenWonTitle = "PlayerResourcesInfosTokenWonTitle";

        [LocalizationKey]
        public string PlayerResourcesInfosTokenWon = "PlayerResourcesInfosTokenWon";

        [LocalizationKey]
        public string PlayerResourcesInfosTitle = "PlayerResourcesInfosTitle";

        [LocalizationKey]
        public string PlayerResourcesInfosDreamSet = "PlayerResourcesInfosDreamSet";

        [LocalizationKey]
        public string PopupChooseDreamWeb = "PopupChooseDreamWeb";

        [LocalizationKey]
        public string PopupChoose = "Choose";

        [LocalizationKey]
        public string UseToken = "UseToken";

        [LocalizationKey]
        public string Progress = "SocialDreamProgress";
    }

    /// <summary>
    /// Holds the localization keys used only by the local (non-remote) display path.
    /// </summary>
    public LocalizationKeys localizationKeys = new LocalizationKeys();

    public UILabel m_crystalLabel;

    public GameObject m_jaugeCrystals;
    public UILabel m_dreamTokensLabel;

    public GameObject m_dreamToken;

    public UILabel m_title;
    public UILabel m_dreamLabel;
    public UILabel m_dreamLabelNoDream;
    public UILabel m_btnValidLabel;

    public GameObject m_bgDream;
    public GameObject m_bgNoDream;
    public GameObject m_btnOK;
    public GameObject m_btnClose;

    public GameObject m_overlay;
    public GameObject m_FX;

    public ModelView m_dreamInfo;

    /// <summary>
    /// Set by SetJadcrystalProgress and read by OnClickOnPopup to choose between the jackpot and
    /// dream-progress pages; it stays 0 on the remote path.
    /// </summary>
    private int m_dreamTokensCount = 0;

    public GameObject m_bgIOS;
    public PictureLoader m_bgIOSLoader;
    /// <summary>
    /// Filled only once the remote JSON has loaded, so a click before then (or after a failed read)
    /// invokes nothing and just closes.
    /// </summary>
    public SuccessDelegate m_delegateOnClickOnPopupOnIOS;

    void Start()
    {
        // An iPhone build always takes the remote path, whatever the account type; other platforms
        // take it only for anonymous accounts.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SetJadcrystalProgressIOS();
        }
        else
        {
            if (AccountManager.Instance.isAnonymous)
            {
                SetJadcrystalProgressIOS();
            }
            else
            {
                SetJadcrystalProgress();
            }
        }
    }

    /// <summary>
    /// Sizes the gauge by writing only the x scale, taken from the x component returned by the
    /// dream for the current crystal count.
    /// </summary>
    void SetJaugePercent(int dorrolixCrystals)
    {
        Vector3 dreamInfos = DreamManager.Instance.dream.GetPourcentNextTicket(dorrolixCrystals);
        // When the dream returns an all-zero vector, only y and z are set to 1, so x stays 0 and
        // the gauge collapses to zero width.
        if (dreamInfos == Vector3.zero)
        {
            dreamInfos.y = 1;
            dreamInfos.z = 1;
        }
        // The transform is written only when the width actually changes.
        if (Mathf.Abs(dreamInfos.x - m_jaugeCrystals.transform.localScale.x) > float.Epsilon)
        {
            Transform tr = m_jaugeCrystals.transform;
            Vector3 ls = tr.localScale;
            ls.x = dreamInfos.x;
            tr.localScale = ls;
        }
    }

    /// <summary>
    /// Hides every element first, so nothing shows until the remote data and background picture
    /// have loaded; a failed read or incomplete JSON closes the popup instead.
    /// </summary>
    public void SetJadcrystalProgressIOS()
    {
        m_overlay.SetActive(false);
        m_dreamInfo.gameObject.SetActive(false);
        m_title.gameObject.SetActive(false);
        m_dreamLabel.gameObject.SetActive(false);
        m_dreamLabelNoDream.gameObject.SetActive(false);
        m_bgNoDream.gameObject.SetActive(false);
        m_bgDream.gameObject.SetActive(false);
        m_btnOK.SetActive(false);
        m_btnClose.SetActive(false);
        m_FX.SetActive(false);

        string suffixe = string.Empty;
        List<string> keys = new List<string>();

        // The suffix picks a variant of every remote key: anonymous users get
        // "urlBackgroundAnonymous" and so on, registered users without a dream get the "NoDream"
        // keys, and everyone else gets the bare key names.
        if (AccountManager.Instance.isAnonymous)
        {
            suffixe = "Anonymous";
        }
        else if (!DreamManager.Instance.HasDream())
        {
            suffixe = "NoDream";
        }

        keys.Add("urlBackground" + suffixe);
        keys.Add("keyText" + suffixe);
        keys.Add("keyButton" + suffixe);

        CloudBuilder_Game.KeyValueRead(
            "YOUR_CLOUDBUILDER_DOMAIN",
            CloudBuilderManager.Instance.keyValuesKeys.popupDreamIOS, 
            new CloudBuilder_GameDelegates.SuccessKeyValueRead(keyValueReadResult =>
        {
            JsonData data = JsonMapper.ToObject((string)keyValueReadResult.value);

            // All three keys must exist in the JSON; if any one is missing, the popup closes
            // before anything is shown.
            foreach (string key in keys)
            {
                if (!data.Keys.Contains(key))
                {
                    Close();
                    return;
                }
            }

            m_bgIOS.SetActive(true);
            m_bgIOSLoader.pictureUrl = (string)data["urlBackground" + suffixe];
            // Replaces any earlier load callbacks, so the texts and buttons appear only after the
            // background picture finishes loading.
            m_bgIOSLoader.onLoadComplete = new List<EventDelegate>()
            {
                new EventDelegate(() => OnPopupDreamIosBackgroundLoaded(data, suffixe))
            };

            // The parsed JSON and suffix are captured here so the click handler can read the
            // matching "actions" entry later.
            m_delegateOnClickOnPopupOnIOS += () => OnClickOnPopupIOS(data, suffixe);
        }), new ErrorDelegate(error =>
        {
            Close();
        }));
    }

    /// <summary>
    /// Shows the overlay and both buttons, then fills the labels from the remote localization keys
    /// named in the JSON.
    /// </summary>
    public void OnPopupDreamIosBackgroundLoaded(JsonData data, string suffixe)
    {
        m_overlay.SetActive(true);
        m_btnOK.SetActive(true);
        m_btnClose.SetActive(true);

        // Anonymous users and users with a dream get the main label; only a registered user
        // without a dream gets the no-dream label.
        if (DreamManager.Instance.HasDream() || AccountManager.Instance.isAnonymous)
        {
            m_dreamLabel.gameObject.SetActive(true);
            m_dreamLabelNoDream.gameObject.SetActive(false);
        }
        else
        {
            m_dreamLabel.gameObject.SetActive(false);
            m_dreamLabelNoDream.gameObject.SetActive(true);
        }

        // Both labels receive the same text because only one of them is visible; every "#" is
        // removed from the localized strings.
        m_dreamLabel.text = LocalizationManager.Instance.GetRemoteLocalization(data["keyText" + suffixe].ToString()).Replace("#", string.Empty);
        m_dreamLabelNoDream.text = LocalizationManager.Instance.GetRemoteLocalization(data["keyText" + suffixe].ToString()).Replace("#", string.Empty);
        m_btnValidLabel.text = LocalizationManager.Instance.GetRemoteLocalization(data["keyButton" + suffixe].ToString()).Replace("#", string.Empty);
    }

    /// <summary>
    /// Builds the local view from the account's crystal count; in training mode it returns at once
    /// and leaves the fields as the prefab set them.
    /// </summary>
    public void SetJadcrystalProgress()
    {
        if (OfflineModeManager.IsTraining())
        {
            return;
        }
        int dorrolixCrystals = (int)AccountManager.Instance.userAccount.dorrolixCrystals;
        if (DreamManager.Instance.dream == null)
        {
            // Falls back to looking up the dream by the account's chosenDream id when none is
            // loaded yet.
            DreamManager.Instance.dream = DreamManager.Instance.GetDreamByID((int)AccountManager.Instance.userAccount.chosenDream);
        }
        if (DreamManager.Instance != null)
        {
            m_dreamInfo.SetModel(DreamManager.Instance.dream);
        }
        DorrolixCrystalProgressByDream dorrolixCrystalProgress = AccountManager.DorrolixCrystalsBarProgress(dorrolixCrystals);
        m_crystalLabel.text = dorrolixCrystalProgress.crystalProgressText;
        m_dreamTokensCount = dorrolixCrystalProgress.dreamTokens;
        // A positive price means a dream with a cost is set, so the dream panel and gauge are
        // shown; otherwise the "choose a dream" panel is shown instead.
        if (dorrolixCrystalProgress.price > 0)
        {
            m_dreamInfo.gameObject.SetActive(true);
            m_title.gameObject.SetActive(true);
            m_dreamLabel.gameObject.SetActive(true);
            m_dreamLabelNoDream.gameObject.SetActive(false);
            m_bgNoDream.gameObject.SetActive(false);
            m_bgDream.gameObject.SetActive(true);
            m_dreamTokensLabel.text = dorrolixCrystalProgress.dreamTokens.ToString();
            SetJaugePercent(dorrolixCrystals);
            // Owning at least one token switches the title, text and button to the "token won"
            // wording and shows the token icon.
            if (dorrolixCrystalProgress.dreamTokens > 0)
            {
                m_title.text = LocalizationManager.Get(localizationKeys.PlayerResourcesInfosTokenWonTitle);
                m_dreamLabel.text = LocalizationManager.Get(localizationKeys.PlayerResourcesInfosTokenWon);
                m_dreamToken.SetActive(true);
                m_btnValidLabel.text = LocalizationManager.Get(localizationKeys.UseToken);
            }
            else
            {
                m_title.text = LocalizationManager.Get(localizationKeys.PlayerResourcesInfosTitle);
                m_dreamLabel.text = LocalizationManager.Get(localizationKeys.PlayerResourcesInfosDreamSet);
                m_dreamToken.SetActive(false);
                m_btnValidLabel.text = LocalizationManager.Get(localizationKeys.Progress);
            }
        }
        else
        {
            m_dreamInfo.gameObject.SetActive(false);
            m_title.gameObject.SetActive(false);
            m_dreamLabel.gameObject.SetActive(false);
            m_dreamLabelNoDream.gameObject.SetActive(true);
            m_bgNoDream.gameObject.SetActive(true);
            m_bgDream.gameObject.SetActive(false);
            m_btnValidLabel.text = LocalizationManager.Get(localizationKeys.PopupChoose);
            m_dreamLabelNoDream.text = LocalizationManager.Get(localizationKeys.PopupChooseDreamWeb);
        }
    }

    /// <summary>
    /// Closes through the PopUp component on the same GameObject, which must be present.
    /// </summary>
    public void Close()
    {
        gameObject.GetComponent<PopUp>().Close();
    }

    /// <summary>
    /// Runs each entry of the JSON "actions"+suffix array by reflection. An entry names a
    /// className, a methodName and an args array. The call only goes ahead when the class resolves
    /// to CrystalInfosPopup itself and the method is public, static and declared here. For example,
    /// {"className":"CrystalInfosPopup","methodName":"OpenUrlWithEnum","args":["3"]} converts "3"
    /// to int and calls OpenUrlWithEnum(3).
    /// </summary>
    public void OnClickOnPopupIOS(JsonData data, string suffixe)
    {
        if (data.Keys.Contains("actions" + suffixe))
        {
            JsonData actions = data["actions" + suffixe];
            foreach (JsonData action in actions)
            {
                Type _type = Type.GetType((string)action["className"]);
                if (_type != null && _type == typeof(CrystalInfosPopup))
                {
                    System.Reflection.MethodInfo method = _type.GetMethod((string)action["methodName"],
                        System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
                    if (method != null)
                    {
                        var parameters = method.GetParameters();
                        var parametersArray = new List<object>();
                        // One arg is read per declared parameter, so args must hold at least that
                        // many entries; optional parameters such as ShowLogin's still need a
                        // value.
                        if (parameters.Length > 0)
                        {
                            JsonData args = action["args"];
                            for (int i = 0; i < parameters.Length; i++)
                            {
                                var cParameter = parameters[i];
                                string arg = args[i].ToString();
                                // Each arg is turned to a string first and then converted to the
                                // parameter's type, so "true" works for a bool and "3" for an int.
                                parametersArray.Add(Convert.ChangeType(arg, cParameter.ParameterType));
                            }
                        }
                        try
                        {
                            // Exceptions thrown by the invoked method are caught and ignored, and
                            // later actions in the array still run.
                            method.Invoke(null, parametersArray.ToArray());
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }

    public void OnClickOnPopup()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (m_delegateOnClickOnPopupOnIOS != null)
            {
                m_delegateOnClickOnPopupOnIOS();
            }
        }
        else if (AccountManager.Instance.isAnonymous)
        {
            if (m_delegateOnClickOnPopupOnIOS != null)
            {
                m_delegateOnClickOnPopupOnIOS();
            }
        }
        else
        {
            // Registered users: tokens go to the jackpot page, a dream without tokens to the
            // progress page, and no dream to the choose-dream page.
            if (DreamManager.Instance != null && DreamManager.Instance.HasDream())
            {
                if (m_dreamTokensCount > 0)
                {
                    AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsitePlayJackpot);
                }
                else
                {
                    AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteDreamProgress);
                }
            }
            else
            {
                AccountManager.Instance.OpenUrl(AccountManager.eRalverexUrls.RalverexWebsiteChooseDream);
            }
        }
        // Every branch ends by closing the popup, even when no action ran.
        Close();
    }

    /// <summary>
    /// Logout, then the login screen opened at the first registration step; a target for remote
    /// actions.
    /// </summary>
    public static void LogoutAndGoToInscription()
    {
        AccountManager.Instance.Logout(new SuccessDelegate(() => ShowLogin(true)), null, true);
    }

    public static void Logout()
    {
        AccountManager.Instance.Logout(new SuccessDelegate(() => ShowLogin(false)), null, true);
    }

    public static void ShowEnerdjinnsBonus()
    {
        InAppPurchases.Instance.AskForEnerdjinnsBonus(false);
    }

    /// <summary>
    /// Casts the raw int straight to the URL enum, so the remote number must match an enum value.
    /// </summary>
    public static void OpenUrlWithEnum(int enumURL)
    {
        AccountManager.Instance.OpenUrl((AccountManager.eRalverexUrls)enumURL);
    }

    public static void ShowBoosterTokens()
    {
        InAppPurchases.Instance.AskForBoosterTokens(false);
    }

    /// <summary>
    /// Opens the login menu and clears selected shop boosters, then either moves the login form to
    /// registration step 1 or runs its logout-complete handling.
    /// </summary>
    public static void ShowLogin(bool goToInscription = false)
    {
        MenuActions.instance.ShowLogin();
        ShopActions.Instance.ClearSelectedBoosters();
        if (goToInscription)
        {
            LoginFormManager.Instance.SwitchFromChoiceToInscriptionStep1();
        }
        else
        {
            LoginFormManager.Instance.OnLogoutComplete();
        }
    }
}
