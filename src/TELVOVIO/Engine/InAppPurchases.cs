/*
 * Shows a popup listing two kinds of purchasable packs and runs the store purchase for the one the
 * player picks. Opening the popup goes through AskAchats: if the pack list is still null,
 * GetAchats fetches store products and a cloud key-value entry, SetJsonToParams builds the lists,
 * and the success callback reopens the popup, which then fills one PackAchat row per pack. A row's
 * Purchase calls LaunchPurchase, which sets purchasing and updateLaunchPurchase and shows
 * purchaseOverlay. When a store callback clears updateLaunchPurchase, the Update poll finishes the
 * purchase on a later frame. That step either refreshes the account and force-closes the popup, or
 * just clears purchasing.
 */
using System.Collections;
using System.Collections.Generic;
using TELVOVIO;
using TELVOVIO.Engine;
using TELVOVIO.ClanOfTheCloud;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_StoreObjects;
using static TELVOVIO.ClanOfTheCloud.CloudBuilder_StoreDelegates;
using LitJson;
using UnityEngine;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Holds one purchasable pack: how much it gives, the store products that price it, and the
	/// result of its last successful purchase launch.
	/// </summary>
	[System.Serializable]
	public class Pack
	{
		/// <summary>
		/// Amount of resource the pack grants, read from the "nb" field of the cloud JSON.
		/// </summary>
		public int nb;
		/// <summary>
		/// Index of the pack within its own type list, so enerdjinn and booster ids both start at
		/// 0.
		/// </summary>
		public int id;
		/// <summary>
		/// Regular-price product, matched by the entry's COTCProductID against the fetched store
		/// products.
		/// </summary>
		public TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct storeProduct;
		/// <summary>
		/// When non-null, this product replaces the regular one in GetProduct, and the regular
		/// price is shown struck through.
		/// </summary>
		public TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct storeProductPromo;
		/// <summary>
		/// Filled by LaunchPurchase only when the store reports HTTP 200 and error 0.
		/// </summary>
		public TELVOVIO.ClanOfTheCloud.CloudBuilder_StoreObjects.LaunchPurchaseResult launchPurchaseResult;
		/// <summary>
		/// Compared as ints with the JSON "typePack" field: None is 0, enerdjinn is 1, booster is
		/// 2.
		/// </summary>
		public enum Type { None, enerdjinn, booster, };
		/// <summary>
		/// Only the subclass constructors change this; a plain Pack keeps None.
		/// </summary>
		protected Type typePack;

		public Pack()
		{
			typePack = Type.None;
		}
		public Type type
		{
			get {
				return typePack;
			}
		}

		/// <summary>
		/// The promo product wins whenever it is set; it is used both for display and for the
		/// productId sent to the store.
		/// </summary>
		public TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct GetProduct()
		{
			if(storeProductPromo != null)
				return storeProductPromo;

			return storeProduct;
		}
	}
	/// <summary>
	/// UI row for one pack, living on each clone of prefabPackLandscape.
	/// </summary>
	public class PackAchat : BaseMonoBehaviour
	{
		public Color colorEnerdjinn;
		public Color colorBooster;
		public Color colorPromo;
		public UILabel lblPrice;
		public UILabel lblPriceBarre;
		public UILabel lblAmount;
		public GameObject iconEnerdjinn;
		public GameObject iconBooster;

		public Pack pack;
		public GameObject priceBarre;

		/// <summary>
		/// The struck-price row is hidden first, so a reused row that last showed a promo does not
		/// keep it.
		/// </summary>
		public void SetData(Pack _pack)
		{
			priceBarre.SetActive(false);

			pack = _pack;
			// For example, nb 1500 shows as "x" followed by MakeThousandSeparations applied to
			// 1500.
			lblAmount.text = "x" + pack.nb.MakeThousandSeparations();
			// A pack of Type.None leaves the label colour and both icons as they were.
			if(pack.type == Pack.Type.enerdjinn)
			{
				lblAmount.color = colorEnerdjinn;
				iconBooster.SetActive(false);
				iconEnerdjinn.SetActive(true);
			}
			else if(pack.type == Pack.Type.booster)
			{
				lblAmount.color = colorBooster;
				iconBooster.SetActive(true);
				iconEnerdjinn.SetActive(false);
			}
			// Price uses two decimals, then the currency: 4.99 with "EUR" gives "4.99 EUR". The
			// decimal separator follows the current culture.
			lblPrice.text = string.Format("{0} {1}", pack.GetProduct().price.ToString("F2"), pack.GetProduct().currency);

			// With a promo, the main label shows the promo price in colorPromo and the struck
			// label shows the regular price.
			if(pack.storeProductPromo != null)
			{
				lblPrice.color = colorPromo;
				lblPriceBarre.text = string.Format("{0} {1}", pack.storeProduct.price.ToString("F2"), pack.storeProduct.currency);
				priceBarre.SetActive(true);
			}
			else
				lblPrice.color = Color.white;
		}

		public void Purchase()
		{
			// Goes through the singleton, so a tap while another purchase is running is ignored
			// there.
			Singleton<InAppPurchases>.Instance.LaunchPurchase(pack);
		}
	}

	/// <summary>
	/// Pack whose only difference is a type of booster, set in the constructor.
	/// </summary>
	[System.Serializable]
	public class PackBooster : Pack
	{
		public PackBooster()
		{
			typePack = Type.booster;
		}
	}

	[System.Serializable]
	public class PackEnerdjinn : Pack
	{
		public PackEnerdjinn()
		{
			typePack = Type.enerdjinn;
		}
	}
}

/// <summary>
/// In app purchases.
/// </summary>
public class InAppPurchases : TELVOVIO.Engine.Singleton<InAppPurchases>
{
    
	/// <summary>
	/// Each field holds a key that LocalizationManager.Get resolves; by default, each key equals
	/// its field name.
	/// </summary>
	[System.Serializable]
	public class LocalizationKeys
	{
		[LocalizationKey] public string BuyBoosterTokensTitle = "BuyBoosterTokensTitle";
		[LocalizationKey] public string BuyBoosterTokensDescription = "BuyBoosterTokensDescription";
		[LocalizationKey] public string BuyEnerdjinnsBonusTitle = "BuyEnerdjinnsBonusTitle";
		[LocalizationKey] public string BuyEnerdjinnsBonusDescription = "BuyEnerdjinnsBonusDescription";
		[LocalizationKey] public string CantGetAchatsTitle = "CantGetAchatsTitle";
		[LocalizationKey] public string Retry = "Retry";
		[LocalizationKey] public string Cancel = "Cancel";

		[LocalizationKey] public string PlayerResourcesInfosOneDreamTicket = "PlayerResourcesInfosOneDreamTicket";
		[LocalizationKey] public string PlayerResourcesInfosDreamTicketCount = "PlayerResourcesInfosDreamTicketCount";
		[LocalizationKey] public string PlayerResourcesInfosCrystalBeforeNextTicket = "PlayerResourcesInfosCrystalBeforeNextTicket";
		[LocalizationKey] public string PlayerResourcesInfosCrystalsBeforeNextTicket = "PlayerResourcesInfosCrystalsBeforeNextTicket";
		[LocalizationKey] public string PlayerResourcesInfosNoDreamSet = "PlayerResourcesInfosNoDreamSet";
		[LocalizationKey] public string PlayerResourcesInfosCrystalsCount = "PlayerResourcesInfosCrystalsCount";
	}
	/// <summary>
	/// Serialized with its defaults, so keys can be overridden per instance.
	/// </summary>
	public LocalizationKeys localizationKeys = new LocalizationKeys();

	////////////////////////////////////////////////////////////////////////////////////////
	// Exposed members

	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<EventDelegate> OnOpenPopup = new System.Collections.Generic.List<EventDelegate>();
	/// <summary>
	/// Delegates run in list order in ClosePopupPacks, and OnOpenPopup runs the same way in
	/// AskAchats.
	/// </summary>
	[UnityEngine.HideInInspector]
	public System.Collections.Generic.List<EventDelegate> OnClosePopup = new System.Collections.Generic.List<EventDelegate>();

	/// <summary>
	/// Snapshot, cast to int, of the booster tokens or enerdjinn bonus count taken at the start of
	/// LaunchPurchase.
	/// </summary>
	public int resourceBeforeBuy = 0;

	public UILabel titlePopup;
	public UILabel descriptionPopup;
	public GameObject overlay;
	public GameObject loading;

	public GameObject scrollView;
	/// <summary>
	/// Shown only when the loaded pack list has no entries.
	/// </summary>
	public GameObject txtAucunProduit;

	/// <summary>
	/// While this overlay is active, Update polls UpdateLaunchPurchase. It is shown by
	/// LaunchPurchase and hidden once the launch call has returned.
	/// </summary>
	public GameObject purchaseOverlay;

	public GameObject prefabPackLandscape;

	/// <summary>
	/// Tweener that shows and hides the pack popup; its hidden state decides whether AskAchats sets
	/// the title text.
	/// </summary>
	public TELVOVIO.Engine.Tweener containerPack;

	public float maxPacksUpdate = 300.0f;

	////////////////////////////////////////////////////////////////////////////////////////
	// States

    public bool purchasing = false;
    /// <summary>
    /// Records whether the last AskFor call was made with proposed set.
    /// </summary>
    public bool popupProposed = false;
	/// <summary>
	/// Set once the account has been reloaded after a purchase; while true, ClosePurchaseReward
	/// skips the sound and the reward close.
	/// </summary>
	public bool updateBuyingResources = false;
	/// <summary>
	/// True while the store purchase call is pending; both of its callbacks clear it, which lets
	/// UpdateLaunchPurchase proceed.
	/// </summary>
	public bool updateLaunchPurchase = false;
	/// <summary>
	/// Time.time of the last successful pack load in GetAchats.
	/// </summary>
	public float lastPacksUpdate = 0.0f;
	/// <summary>
	/// Null means not loaded yet, which makes AskAchats fetch from the cloud instead of filling
	/// rows.
	/// </summary>
	protected List<Pack> boosters = null;
	protected List<Pack> enerdjinns = null;
	public List<GameObject> prefabPacks = new List<GameObject>();
	/// <summary>
	/// Set only by a successful launch result, and used by UpdateLaunchPurchase to choose between
	/// finishing a buy and just ending the attempt.
	/// </summary>
	public Pack buyingPack = null;

	public SoundSimple soundBuyedPack;

	/// <summary>
	/// The template row is hidden so only its clones appear, and both lists start null so the first
	/// popup triggers a fetch.
	/// </summary>
	protected void Start()
    {
		prefabPackLandscape.SetActive(false);

		boosters = null;
		enerdjinns = null;

		containerPack.callbackOnHidden.Remove(new EventDelegate(delegate()
		{
			purchaseOverlay.SetActive(false);
		}));
    }

	/// <summary>
	/// The store callbacks only flip flags; the follow-up work runs here in Update, and only while
	/// the purchase overlay is shown.
	/// </summary>
	protected void Update()
	{
		if(purchaseOverlay.activeSelf)
			UpdateLaunchPurchase();
	}

	/// <summary>
	/// Does nothing while the launch is pending. Once it returns, hiding the overlay stops further
	/// polling, so the rest runs once per purchase. Anti-cheat detection, stopped in
	/// LaunchPurchase, is restarted here.
	/// </summary>
	protected void UpdateLaunchPurchase()
	{
		if(!updateLaunchPurchase)
		{
			purchaseOverlay.SetActive(false);

			if(PlayerResources.Instance != null)
				PlayerResources.Instance.loaderNativePurchase.SetActive(false);

			// A non-null buyingPack means the store accepted the purchase; otherwise purchasing is
			// cleared so a new attempt can start.
			if(buyingPack != null)
			{
				OnBuyedPack();
			}
			else
			{
				purchasing = false;
			}

			if(AntiCheatManager.Instance)
				AntiCheatManager.Instance.StartDetection();

			if(PlayerResources.Instance != null)
				PlayerResources.Instance.loaderNativePurchase.SetActive(false);
		}
	}

	/// <summary>
	/// Reloads the user account. The success and error callbacks do the same thing, so the flow
	/// finishes even if the reload fails.
	/// </summary>
	protected void OnBuyedPack()
	{
		if(buyingPack == null)
			return;

		Singleton<TELVOVIO.Engine.AccountManager>.Instance.GetUserAccount(delegate() {
			if(PlayerResources.Instance != null)
				PlayerResources.Instance.OnGetUserAccount();
			OnGetUserAccount();
		}, delegate(string _errorMessage){
			if(PlayerResources.Instance != null)
				PlayerResources.Instance.OnGetUserAccount();
			OnGetUserAccount();
		});
	}

	/// <summary>
	/// Without PlayerResources, ClosePurchaseReward is called directly. Because
	/// updateBuyingResources is already true, that call only clears purchasing and buyingPack.
	/// </summary>
	protected void OnGetUserAccount()
	{
		updateBuyingResources = true;
		if(PlayerResources.Instance!=null)
			PlayerResources.Instance.loaderNativePurchase.SetActive(false);
		else ClosePurchaseReward();
		// Forced because purchasing can still be true here, which would make the plain close
		// return early.
		ClosePopupPacks(true);
	}

    /// <summary>
    /// Only one purchase runs at a time. Flags and the overlay are set before the store call so
    /// that Update starts polling at once.
    /// </summary>
    public void LaunchPurchase(Pack pack)
    {
		if(purchasing)
			return;
		purchasing = true;

		if(AntiCheatManager.Instance)
			AntiCheatManager.Instance.StopDetection();

		updateLaunchPurchase = true;

        purchaseOverlay.SetActive(true);
        if(PlayerResources.Instance!=null)
            PlayerResources.Instance.loaderNativePurchase.SetActive(true);

        // Booster packs snapshot boosterTokens; every other type, including None, snapshots
        // enerdjinnsBonus.
        if(pack.type == Pack.Type.booster)
            resourceBeforeBuy = (int)TELVOVIO.Engine.Singleton<TELVOVIO.Engine.AccountManager>.Instance.userAccount.boosterTokens;
        else 
            resourceBeforeBuy = (int)TELVOVIO.Engine.Singleton<TELVOVIO.Engine.AccountManager>.Instance.userAccount.enerdjinnsBonus;

        // Sent as JSON of the form {"productId":"<id>"}, where the id comes from GetProduct, so a
        // promo product is bought when present.
        Dictionary<string,object> purchaseParams = new Dictionary<string,object>();
        purchaseParams["productId"] = pack.GetProduct().productId.ToString();
        CloudBuilder_Store.LaunchPurchase(JsonMapper.ToJson(purchaseParams), delegate(LaunchPurchaseResult _launchPurchaseResult)
            {
                // Only HTTP 200 with error 0 counts as a purchase. Any other result just clears
                // the pending flag, and buyingPack is not assigned.
                if((int)_launchPurchaseResult._httpcode == 200 && (int)_launchPurchaseResult._error == 0)
                {
                    buyingPack = pack;
                    buyingPack.launchPurchaseResult = _launchPurchaseResult;

                    if (buyingPack.type == Pack.Type.booster)
                        Singleton<AnalyticsManager>.Instance.BuyBoostersTokens(buyingPack, false);
                    if (buyingPack.type == Pack.Type.enerdjinn)
                        Singleton<AnalyticsManager>.Instance.BuyEnerdjinns(buyingPack, false);
                        
                }

                updateLaunchPurchase = false;
                
            }, delegate(string _errorMessage)
            {
                // A user cancellation ends silently; any other error message is shown in a popup
                // after a short delay.
                if(_errorMessage != "UserCanceledPurchase")
                    StartCoroutine(CreatePopupErrorCoroutine(_errorMessage)); //popup failed

                updateLaunchPurchase = false;
                buyingPack = null;
            }
        );
    }

    /// <summary>
    /// Waits 0.1 seconds before creating the error box, then brings it forward so it renders above
    /// the other panels.
    /// </summary>
    public IEnumerator CreatePopupErrorCoroutine(string _errorMessage)
    {
        yield return new WaitForSeconds(0.1f);

        PopUp popup = PopUpTools.CreateErrorHelpBox("Erreur", _errorMessage);
        NGUITools.BringForward(popup.gameObject);
    }

    public void HidePackPopupOverlay()
    {
        if(overlay != null)
            overlay.SetActive(false);
    }

    /// <summary>
    /// Registers ClosePopupPacks with AndroidKeysManager; ClosePopupPacks removes it again. The
    /// retry delegate calls this method again, so after a fetch the second pass finds boosters
    /// loaded and fills the rows.
    /// </summary>
    public void AskForBoosterTokens(bool proposed = false)
    {
		AndroidKeysManager.PushMethod(new SuccessDelegate(ClosePopupPacks), true);
        NGUITools.BringForward(gameObject.GetComponent<UIPanel>().gameObject);
        this.popupProposed = proposed;

        if(AnalyticsManager.Instance != null)
            AnalyticsManager.Instance.OpenPageEvents( "InAppPurchases Boosters Tokens (MenuScene)" );

        AskAchats(localizationKeys.BuyBoosterTokensTitle, localizationKeys.BuyBoosterTokensDescription, boosters, delegate {
            AskForBoosterTokens(proposed);
        }, OnErrorGetAchatsBoosterTokens);
    }

    /// <summary>
    /// Works like AskForBoosterTokens for enerdjinn packs, except that it does not bring the panel
    /// forward.
    /// </summary>
    public void AskForEnerdjinnsBonus(bool proposed = false)
    {
		AndroidKeysManager.PushMethod(new SuccessDelegate(ClosePopupPacks), true);
        this.popupProposed = proposed;

        if(AnalyticsManager.Instance != null)
            AnalyticsManager.Instance.OpenPageEvents( "InAppPurchases Enerdjinns (MenuScene)" );

        AskAchats(localizationKeys.BuyEnerdjinnsBonusTitle, localizationKeys.BuyEnerdjinnsBonusDescription, enerdjinns, delegate {
            AskForEnerdjinnsBonus(proposed);
        }, OnErrorGetAchatsEnerdjinnsBonus);
    }

    public void ClosePopup()
    {
        ClosePopupPacks();
    }

    public void ClosePopupPacks()
    {
        ClosePopupPacks(false);
    }
    
    /// <summary>
    /// A normal close is refused while a purchase is running; force is used after the account
    /// reload.
    /// </summary>
    public void ClosePopupPacks(bool force)
    {
		if(purchasing && !force)
			return;
		
		if(ShopActions.Instance != null)
		    ShopActions.Instance.UpdateBoosterTokensAmount();

		containerPack.Hide();

		foreach (EventDelegate ed in OnClosePopup)
			ed.Execute();

		// Removal relies on SuccessDelegate equality for the same target and method, matching the
		// pushed delegate.
		AndroidKeysManager.RemoveMethod(new SuccessDelegate(ClosePopupPacks));
    }

    /// <summary>
    /// Raises OnOpenPopup and shows the container. It then either starts a load, with onSuccess
    /// expected to call back in, or rebuilds the rows from the given list.
    /// </summary>
    protected void AskAchats(string titleKey, string descriptionKey, List<Pack> packs, SuccessDelegate onSuccess, ErrorDelegate onError)
    {
		foreach (EventDelegate ed in OnOpenPopup)
			ed.Execute();

        if(overlay != null)
            overlay.SetActive(true);

        // Title and description are set only when the container was hidden, so a reopen after
        // loading keeps the existing texts.
        if(containerPack.InHiddenState)
        {
            containerPack.Show();
            titlePopup.text = LocalizationManager.Get(titleKey).ToUpper();
            descriptionPopup.text = LocalizationManager.Get(descriptionKey);
        }

        // Get packs from cloud
        if(packs == null)
        {
            loading.SetActive(true);
            GetAchats(onSuccess, onError);
        }
        // Fill packs prefabs
        else
        {
            // Existing rows are destroyed first, so FillPacks always instantiates new ones here.
            ClearPrefabsPacks();

            loading.SetActive(false);
            FillPacks(packs);
            
            // The grid is enabled to lay out the new rows, and the scroll view is reset to its
            // start.
            scrollView.GetComponent<UIGrid>().enabled = true;
            scrollView.GetComponent<UIScrollView>().ResetPosition();

            txtAucunProduit.SetActive(packs.Count <= 0);
        }
    }
    
    /// <summary>
    /// Hides every existing row, then uses row i for pack i, creating a clone when the index is
    /// past the list or the slot is null. Rows beyond the pack count stay hidden.
    /// </summary>
    private void FillPacks(List<Pack> packs)
    {
		for(int i=0;i<prefabPacks.Count;i++)
		{
			if(prefabPacks[i] != null)
                prefabPacks[i].SetActive(false);
		}

		for (int i = 0; i < packs.Count && i < packs.Count; i++)
		{
			GameObject prefabPack = prefabPacks.Count <= i ? null : prefabPacks[i];

			if(prefabPack == null)
			{
				prefabPack = Instantiate(prefabPackLandscape) as GameObject;

				// Parented under the scroll view so its UIGrid arranges the row; scale and
				// position are reset below for the same layout.
				prefabPack.transform.parent = scrollView.transform;

				prefabPacks.Add(prefabPack);
			}

		 	prefabPack.SetActive(true);

		 	// Reset position/scale
			prefabPack.transform.localScale = Vector3.one;
			prefabPack.transform.localPosition = Vector3.zero;
		
			// Set data
		    var achatPack = prefabPack.GetComponent<PackAchat>();
		    achatPack.SetData(packs[i]);
		}
    }

	protected void ClearPrefabsPacks()
	{
		for(int i=0;i<prefabPacks.Count;i++)
		{
			if(prefabPacks[i] != null)
                Destroy(prefabPacks[i]);
		}

		prefabPacks.Clear();
        // Leaves an empty list, ready for FillPacks to add new clones.
        prefabPacks = new List<GameObject>();
	}

    /// <summary>
    /// Get the achats AND clone it in params table
    /// And fetch the products from the android/ios store
    /// </summary>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onError">On error.</param>
    protected void GetAchats(SuccessDelegate onSuccess, ErrorDelegate onError)
    {
        // Store products are fetched first, because SetJsonToParams needs them to match the cloud
        // entries.
        FetchProducts(delegate(TELVOVIO.ClanOfTheCloud.CloudBuilder_StoreObjects.FetchProductInformationResult _fetchProductInformationResult) {
			
			
			TELVOVIO.ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("YOUR_GAME_ID", CloudBuilderManager.Instance.keyValuesKeys.achats, delegate(TELVOVIO.ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult) {
				// Parsing happens before onSuccess, so the lists are non-null when the success
				// callback reopens the popup.
				SetJsonToParams((string)_keyValueReadResult.value, _fetchProductInformationResult.products);
				lastPacksUpdate = Time.time;
				
				if(onSuccess != null)
					onSuccess();
        
			}
			, delegate(string _errorMessage) {
				if(onError != null)
					onError(_errorMessage);
			});

        }, delegate(string _errorMessage) {
			onError(_errorMessage);
        });
    }

    /// <summary>
    /// Converts the json string to an Object and split evert items
    /// 
    /// For Each items it create an Achat instance and get the app store item
    /// </summary>
    protected void SetJsonToParams(string json, TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct[] fetchedProducts)
    {
        // Expects a JSON array of objects with COTCProductID, typePack, nb and optionally
        // COTCProductIDPromo.
        JsonData data = LitJson.JsonMapper.ToObject(json);

        // Both lists are rebuilt from scratch on every load.
        enerdjinns = new List<Pack>();
        boosters = new List<Pack>();

        for(int i = 0; i < data.Count; ++i)
        {
            JsonData achatObj = data[i];
			
			achatObj["COTCProductIDPromo"] = "TestProduct";
			
            if(achatObj.Keys.Contains("COTCProductID"))
			{
				TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct product = GetStoreProductByID((string)achatObj["COTCProductID"].ToString(), fetchedProducts);
				// Entries whose product id is not among the fetched store products are dropped.
				// For example, 3 entries with 1 unmatched give 2 packs.
				if(product != null)
				{
					Pack achat = null;
		            if((int)achatObj["typePack"] == (int)Pack.Type.enerdjinn)
		            {
						achat = new PackEnerdjinn();
		                enerdjinns.Add(achat);
		            }
		            else if((int)achatObj["typePack"] == (int)Pack.Type.booster)
		            {
						achat = new PackBooster();
		                boosters.Add(achat);
		            }
					
					achat.nb = (int)achatObj["nb"];
					
					achat.storeProduct = product;
					
			        if(achatObj.Keys.Contains("COTCProductIDPromo"))
					{
						// A promo id with no matching product yields null, so the pack falls back
						// to its regular product.
						achat.storeProductPromo = GetStoreProductByID((string)achatObj["COTCProductIDPromo"].ToString(), fetchedProducts);
					}
				}
			}
        }
		
		// Ids follow list order per type. With enerdjinns [A, B] and boosters [C], A is 0, B is 1,
		// and C is 0.
		for(int i=0;i<enerdjinns.Count;i++)
			enerdjinns[i].id = i;
		
		for(int i=0;i<boosters.Count;i++)
			boosters[i].id = i;
		
    }

    /// <summary>
    /// Calls the Cloud Store and fetch for products basically the user mobile app store.
    /// 
    /// We need this in order to remove all serverside items
    /// </summary>
    /// <param name="onSuccess">On success.</param>
    /// <param name="onError">On error.</param>
    protected void FetchProducts(SuccessFetchProductInformation onSuccess, ErrorDelegate onError)
    {
        // Results are passed through unchanged to the given callbacks.
        CloudBuilder_Store.FetchProductInformation(null, delegate(FetchProductInformationResult _fetchProductInformationResult)
            {
                onSuccess(_fetchProductInformationResult);
            },
            delegate(string _errorMessage)
            {
                onError(_errorMessage);
            }
        );
    }

    /// <summary>
    /// Logs the error and shows a popup whose default button is replaced by Retry, which reopens
    /// the booster popup with proposed false, and Cancel, which hides the container.
    /// </summary>
    protected void OnErrorGetAchatsBoosterTokens(string _errorMessage)
    {
        TELVOVIO.Engine.ErrorHandler.AddErrorData("errmsg", _errorMessage);
		PopUp popup = TELVOVIO.Engine.ErrorHandler.DisplayMessageAndSendLog(LocalizationManager.Get(localizationKeys.CantGetAchatsTitle), _errorMessage);
		
		popup.RemoveButtonValid();
		
		PopUpTools.AddButton(popup, LocalizationManager.Get(localizationKeys.Retry), new EventDelegate(delegate()
			{
	           AskForBoosterTokens(false);
			}), true);

		PopUpTools.AddButton(popup, LocalizationManager.Get(localizationKeys.Cancel), new EventDelegate(delegate() {
			containerPack.Hide();
        }), true);
    }

    /// <summary>
    /// Same as the booster handler, but Retry reopens the enerdjinn popup.
    /// </summary>
    protected void OnErrorGetAchatsEnerdjinnsBonus(string _errorMessage)
    {
        TELVOVIO.Engine.ErrorHandler.AddErrorData("errmsg", _errorMessage);
		PopUp popup = TELVOVIO.Engine.ErrorHandler.DisplayMessageAndSendLog(LocalizationManager.Get(localizationKeys.CantGetAchatsTitle), _errorMessage);
		
		popup.RemoveButtonValid();
		
		PopUpTools.AddButton(popup, LocalizationManager.Get(localizationKeys.Retry), new EventDelegate(delegate()
			{
	           AskForEnerdjinnsBonus(false);
			}), true);

		PopUpTools.AddButton(popup, LocalizationManager.Get(localizationKeys.Cancel), new EventDelegate(delegate() {
			containerPack.Hide();
        }), true);
    }
	
	/// <summary>
	/// Linear search with exact string comparison; returns the first match, or null when there is
	/// none.
	/// </summary>
	protected TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct GetStoreProductByID(string productID, TELVOVIO.ClanOfTheCloud.CloudBuilder_Objects.StoreProduct[] fetchedProducts)
	{
		foreach(var prod in fetchedProducts)
		{
			if(prod.productId == productID)
				return prod;
		}
		
		return null;
	}

	/// <summary>
	/// Always clears purchasing and buyingPack first. The sound from the first SoundSimple child
	/// and the reward close only happen while updateBuyingResources is false.
	/// </summary>
	public void ClosePurchaseReward()
	{
		purchasing = false;
		buyingPack = null;
		if(updateBuyingResources)
			return;

		var sound = gameObject.GetComponentInChildren<SoundSimple>();
		sound.PlaySound();
	
		if(PlayerResources.Instance != null)
            PlayerResources.Instance.ClosePurchaseRewards();
	}

}
