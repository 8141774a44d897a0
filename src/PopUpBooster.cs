/*
 * Booster purchase popup. ShowBooster spawns it from a resource prefab, fills it through the
 * booster setter and wires the popup's validate action to BuyBooster. Buying spends booster tokens
 * at the remote price, or costs nothing in training mode; with too few tokens the in-app purchase
 * panel opens, and closing that panel retries the buy. A successful buy adds the booster to the
 * manager's selection once, closes the popup and runs the caller's callback.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TELVOVIO.Engine;
using UnityEngine;
using TELVOVIO;

public class PopupBooster : BaseMonoBehaviour
{       
    public UILabel  m_descBooster;
    public UISprite m_spriteBooster;
    public UILabel  m_priceBooster;
    public UILabel  m_buyLabelBooster;
    public UISprite m_tokenBooster;
    /// <summary>
    /// Set only by ShowBooster and executed unconditionally on success, so popups must be created
    /// through ShowBooster.
    /// </summary>
    private EventDelegate m_onBuyBooster;

    public void Start(){
        // Training mode shows no price or token icon.
        if(OfflineModeManager.IsTraining()){
            m_priceBooster.gameObject.SetActive(false);
            m_tokenBooster.gameObject.SetActive(false);
        }
    }

    private Booster m_booster; 
    public Booster booster
    {
        get{
            return m_booster;
        }
        // Assigning a booster fills every widget, so the serialized widget references must be set
        // before this runs.
        set{
            m_booster = value;
            m_descBooster.text = m_booster.Infos;
            m_spriteBooster.atlas = m_booster.Atlas;
            m_spriteBooster.spriteName = m_booster.m_sprite;
            if (!OfflineModeManager.IsTraining()){
                m_priceBooster.text = m_booster.RemotePrice.MakeThousandSeparations();
            }else{
                m_tokenBooster.gameObject.SetActive(false);
                // With the token icon hidden, the buy label's left anchor moves to relative 0, the
                // left edge of its anchor target.
                m_buyLabelBooster.leftAnchor.relative = 0f;
            }
            m_priceBooster.text = m_booster.RemotePrice.MakeThousandSeparations();
        }
    }

    /// <summary>
    /// Appelle la validation de l'achat de l'item dans la boutique
    /// </summary>
    public void BuyBooster()
    {
        if (OfflineModeManager.IsTraining()){
            SuccessTransaction();
        }
        else{
            // An unloaded price of -1 clamps to 0 here: RemotePrice 150 spends 150, RemotePrice -1
            // spends 0.
            ObscuredInt boosterToBuy = Mathf.Max(0, m_booster.RemotePrice);
            // Too few tokens opens the purchase panel rather than an error; the balance is checked
            // again once that panel closes.
            if (Singleton<AccountManager>.Instance.userAccount.boosterTokens < boosterToBuy)
            {   
                OpenInAppPurchases();
            }
            else
            {
                // The spend is asynchronous: SuccessTransaction runs only after the account
                // confirms it, and on failure the popup stays open while a masked error message is
                // shown.
                Singleton<AccountManager>.Instance.UserSpendsBoosterTokensInGame(boosterToBuy, SuccessTransaction, (_errorMessage) =>
                    {
                        ShowErrorBuyBoosters("BoosterPopup ::: ERROR SPEND BOOSTER TOKENS");
                        ErrorHandler.AddErrorData("errmsg", _errorMessage);
                        ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGameTitle), LocalizationManager.Get(Singleton<AccountManager>.Instance.localizationKeys.CantStartGame));
                    });
            }
        }
    }

    private void SuccessTransaction()
    {
        // If this type is already selected, adding and analytics are skipped, but the popup still
        // closes and the callback still runs.
        if (!Singleton<BoosterManager>.Instance.IsSelected(booster.m_type))
        {
            // Adds the manager's own catalogue instance of the type rather than the popup's
            // reference.
            Singleton<BoosterManager>.Instance.SelectedBoosters.Add(Singleton<BoosterManager>.Instance.GetBoosterByType(booster.m_type));
            if (Singleton<AnalyticsManager>.Instance != null)
                Singleton<AnalyticsManager>.Instance.BoosterUsed(booster.m_type, booster.RemotePrice, "InGame");
        }
        GetComponent<PopUp>().Close();
        m_onBuyBooster.Execute();
    }


    private void ShowErrorBuyBoosters(string a_error)
    {
    }

    /// <summary>
    /// Affiche la pop-up des transactions
    /// </summary>
    private void OpenInAppPurchases()
    {
        // Adding the packs panel is relied on to register the InAppPurchases instance, since the
        // next lines use it without a null check.
        if (Singleton<InAppPurchases>.Instance == null)
        {
            GameObject resource = ResourcesManager.Load("PlayerResources") as GameObject;
            if (resource != null)
                UnifiedUIRootTools.AddChild(resource.GetComponent<PlayerResources>().panelPopupPacks);
        }
        // Each opening adds another close handler that calls BuyBooster again.
        Singleton<InAppPurchases>.Instance.OnClosePopup.Add(new EventDelegate(() =>
            {
                OnCloseInAppPurchase();
            }));
        Singleton<InAppPurchases>.Instance.AskForBoosterTokens(true);
    }

    /// <summary>
    /// Retour de la pop-up d'obtention des Boosters
    /// </summary>
    private void OnCloseInAppPurchase()
    {
        BuyBooster();
    }

    public static bool ShowBooster(string a_typeBooster, EventDelegate onBuyBooster, EventDelegate onBoosterPopupClose)
    {
        Booster booster = Singleton<BoosterManager>.Instance.GetBoosterByType(a_typeBooster);
        GameObject go_pop = ResourcesManager.Load("BoosterPopup") as GameObject;
        // Returns false without creating anything when the prefab or the booster type is missing.
        if (go_pop != null && booster != null)
        {
            GameObject newInst = UnifiedUIRootTools.AddChild(go_pop);
            var popupBooster = newInst.GetComponent<PopupBooster>();
            // The setter fills the widgets right after instantiation, before this popup's Start
            // runs.
            popupBooster.booster = booster;
            popupBooster.m_onBuyBooster = onBuyBooster;
            PopUp popUp = newInst.GetComponent<PopUp>();
            popUp.m_onCloseActions.Add(onBoosterPopupClose);
            // The popup's validate button starts the purchase; closing runs the caller's close
            // action.
            popUp.m_validActions.Add(new EventDelegate(popupBooster.BuyBooster));
            return true;
        }
        return false;
    }
}
