/*
 * Runs a booster shop screen. At Start it shows the default description, hooks the tweener's
 * hidden callback and shows the player's token balance. It then fills a grid with one clone of a
 * template item for each enabled booster from the menu parameters. Clicking an item toggles its
 * booster in BoosterManager's SelectedBoosters list. That list is the shared state that
 * TotalTokens, GetBoostersUsedStats and SendAnalytics read later. Arrow buttons set a scroll
 * speed, and a coroutine applies it to the grid's scroll view each frame until release sets it
 * back to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TELVOVIO;
using TELVOVIO.Engine;
using System.Collections.Generic;
using System.Linq;

public class ShopActions : Singleton<ShopActions>
{
    ////////////////////////////////////////////
    // Editor references
    ////////////////////////////////////////////

    public UISprite m_boosterBackground;
    public UIGrid m_boosterGrid;
    public GameObject m_boosterItem;
    public UILabel m_boosterName;
    public UILabel m_boosterDesc;
    [LocalizationKey] public string m_boosterDescKey;

    public int m_boosterMaxSize = 60;


    // Should be in a Popup Controller
    public UIButton m_closeButton;
    public UIButton m_validButton;

    ////////////////////////////////////////////
    // Class Members
    ////////////////////////////////////////////

    public List<GameObject> m_selectedSlots = new List<GameObject>();

    [System.NonSerialized]
    private int                 m_slotFilledCount = 0;

    ////////////////////////////////////////////
    // Inlined Components
    ////////////////////////////////////////////

    public Tweener tweener;

    ////////////////////////////////////////////
    // Prefabs
    
    public GameObject boosterPopupPrefab;

    public SoundElement selectBoosterSound;

    /////////////////////////////////////////////////////////////////////////
    // Unity callbacks
    /////////////////////////////////////////////////////////////////////////

    protected override void Awake()
    {
        // The Singleton base setup runs before the local field is reset.
        base.Awake();

        // Component Init
        m_slotFilledCount = 0;
    }

    private void Start()
    {
        // Text localization
        m_boosterDesc.text = LocalizationManager.Get(m_boosterDescKey);

        // Tweener callbacks
        tweener.callbackOnHidden.Add(new EventDelegate(OnHidden));

        // The balance can be refreshed at any later time by calling UpdateBoosterTokensAmount
        // again.
        UpdateBoosterTokensAmount();
        LoadParameters();
    }

    private void OnHidden()
    {

    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        OnHidden();
    }

    public UILabel txtBoosterTokens;

    public void UpdateBoosterTokensAmount()
    {
        // The balance is turned into a string first, so the string overload of
        // MakeThousandSeparations groups it with plain spaces: 1234567 becomes "1 234 567".
        txtBoosterTokens.text = AccountManager.Instance.userAccount.boosterTokens.ToString().MakeThousandSeparations();
    }

    private void OnEnable()
    {
        // OnDisable makes the same two calls with true. OnSetOffline then runs once straight away,
        // so the current mode applies without waiting for a change.
        OfflineModeManager.AddOfflineDelegate(OnSetOffline, false);
        OfflineModeManager.AddTrainingDelegate(OnSetOffline, false);
        OnSetOffline();
    }

    private void OnDisable()
    {
        OfflineModeManager.AddOfflineDelegate(OnSetOffline, true);
        OfflineModeManager.AddTrainingDelegate(OnSetOffline, true);
    }

    private void OnSetOffline()
    {
    }

    public float m_timeCount = 0.0f;
    public int m_nbClicks = 0;

    private void Update()
    {
        // Both counters only grow while the component is enabled, and nothing in this class resets
        // them.
        m_timeCount += Time.deltaTime;

        if (Input.GetMouseButtonDown(0))
        {
            m_nbClicks++;
        }
    }

    public void SendAnalytics()
    {
        string t_boosterTypes = string.Empty;
        // Builds a space-separated type list with a trailing space, such as "Speed Shield ", and
        // reports each selected booster to analytics with its RemotePrice and the "Menu" source.
        foreach (Booster t_booster in BoosterManager.Instance.SelectedBoosters)
        {
            t_boosterTypes += t_booster.m_type + " ";
            if (AnalyticsManager.Instance != null) AnalyticsManager.Instance.BoosterUsed(t_booster.m_type, t_booster.RemotePrice, "Menu");
        }

        // With nothing selected, a single "None" event with price 0 goes to analytics instead, and
        // the log request also receives "None".
        if (string.IsNullOrEmpty(t_boosterTypes) && AnalyticsManager.Instance != null) AnalyticsManager.Instance.BoosterUsed("None", 0, "none");

        if (LogRequestManager.Instance != null)
        {
            if (t_boosterTypes.IsNullOrEmpty())
                LogRequestManager.Instance.SendLogBoosters("None");
            else
                LogRequestManager.Instance.SendLogBoosters(t_boosterTypes);
        }
    }

    public string GetBoostersUsedStats()
    {
        // An empty selection yields an empty string. Otherwise the types are joined with commas
        // and no trailing separator, such as "Speed,Shield".
        if (BoosterManager.Instance.SelectedBoosters.Count == 0)
            return string.Empty;

        return string.Join(",", BoosterManager.Instance.SelectedBoosters.Select(b => b.m_type).ToArray());
    }

    private float m_scrollSpeed = 0.0f;

    private void LoadParameters()
    {
        MenuParameters t_params = MenuParameters.Get();

        if (m_boosterItem != null)
        {
            if (t_params != null && t_params.boosterParams != null)
            {
                // The parameters' booster list replaces BoosterManager's list. Without parameters,
                // a "None" booster is appended to whatever list the manager already holds.
                BoosterManager.Instance.m_boosters = t_params.boosterParams.Boosters;
            }
            else //testing the singleton
            {
                Booster t_noBooster = new Booster("None");
                BoosterManager.Instance.m_boosters.Add(t_noBooster);
            }

            List<ShopBooster> t_selectedBoosterShopObjects = new List<ShopBooster>();

            // t_c counts every booster, disabled ones included, so index is the position in
            // m_boosters: with [A disabled, B] the only item gets index 1.
            for (int t_c = 0; t_c < BoosterManager.Instance.m_boosters.Count; t_c++)
            {
                Booster t_b = BoosterManager.Instance.m_boosters[t_c];

                if (!t_b.m_enabled)
                    continue;

                GameObject t_item = Instantiate(m_boosterItem) as GameObject;
                t_item.SetActive(true);
                // Setting transform.parent keeps the world scale, so the local scale is reset to
                // one to fit the grid.
                t_item.transform.parent = m_boosterGrid.transform;
                t_item.transform.localScale = Vector3.one;

                ShopBooster t_shopBooster = t_item.GetComponent<ShopBooster>();
                // The booster setter also fills the item's name label and icon sprite.
                t_shopBooster.booster = t_b;
                t_shopBooster.index = t_c;

                // Boosters that are already in the selection start with their item marked as
                // selected.
                if (BoosterManager.Instance.IsSelected(t_b.m_type))
                {
                    t_selectedBoosterShopObjects.Add(t_shopBooster);
                    t_shopBooster.SetSelected(true);
                }
            }

            // The template is hidden and moved out of the grid, so Reposition lays out only the
            // clones.
            m_boosterItem.SetActive(false);
            m_boosterItem.transform.parent = this.transform.parent;
            m_boosterGrid.Reposition();
        }
    }

    public void OnBoosterClick(ShopBooster boosterClicked)
    {
        // price is -1 when the item holds no booster. Any price of -1 or less ignores the click
        // unless OfflineModeManager reports an anonymous player.
        if (boosterClicked.price <= -1 && !OfflineModeManager.IsAnonymous())
            return;

        // Toggles membership: unselecting restores the default description, and selecting shows
        // the booster's Infos text.
        if (BoosterManager.Instance.SelectedBoosters.Contains(boosterClicked.booster))  //Unselect
        {
            boosterClicked.SetSelected(false);
            BoosterManager.Instance.SelectedBoosters.Remove(boosterClicked.booster);
            m_boosterDesc.text = LocalizationManager.Get(m_boosterDescKey);
        }
        else //Select
        {
            boosterClicked.SetSelected(true);
            BoosterManager.Instance.SelectedBoosters.Add(boosterClicked.booster);
            m_boosterDesc.text = boosterClicked.booster.Infos;
        }
    }

    /// <summary>
    /// Get the total tokens amount of all the player's boosters that are currently selected.
    /// </summary>
    public int TotalTokens
    {
        get
        {
            // Walks m_boosters and adds RemotePrice for each one found in the selection. Each
            // booster counts once, and selected boosters outside m_boosters are not counted. A at
            // 100 and B at 250 selected give 350.
            int t_total = 0;
            foreach (Booster t_booster in BoosterManager.Instance.m_boosters)
            {
                if (BoosterManager.Instance.SelectedBoosters.Contains(t_booster))
                {
                    t_total += t_booster.RemotePrice;
                }
            }
            return t_total;
        }
    }


    public void ClickCloseButton()
    {
        // Sends the button an OnClick message as a click would. DontRequireReceiver avoids an
        // error when no component handles it.
        m_closeButton.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    public void BoosterScrollLeftPress()
    {
        // The sign picks the direction, and the value is passed to UIScrollView.Scroll once per
        // frame.
        m_scrollSpeed = -0.1f;
        StartCoroutine("BoosterScrollWithArrows");
    }

    public void BoosterScrollRightPress()
    {
        m_scrollSpeed = 0.1f;
        StartCoroutine("BoosterScrollWithArrows");
    }

    public void BoosterScrollRelease()
    {
        m_scrollSpeed = 0.0f;
    }

    IEnumerator BoosterScrollWithArrows()
    {
        UIScrollView t_scrollView = m_boosterGrid.GetComponent<UIScrollView>();
        // The loop rereads m_scrollSpeed every frame, so BoosterScrollRelease setting it to zero
        // ends the coroutine.
        while (m_scrollSpeed != 0.0f)
        {
            t_scrollView.Scroll(m_scrollSpeed);
            yield return null;
        }
    }

    /////////////////////////////////////////////////////////////////////////
    // Debug Methods
    /////////////////////////////////////////////////////////////////////////

    public void ClearSelectedBoosters()
    {
        // Only the shared list is cleared. Each ShopBooster keeps its own selected flag, so item
        // visuals are not changed by this call.
        BoosterManager.Instance.SelectedBoosters.Clear();
    }
}
