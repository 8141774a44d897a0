/*
 * Displays one booster in the shop grid. Assigning the booster property sets the name label and
 * the icon sprite. The read-only properties forward the booster's data, with fallbacks of -1, an
 * empty string or null while none is assigned. Selection is a flag set by ShopActions, and Update
 * copies it every frame to the check mark and orange background and rewrites the price label. In
 * training mode the price label and token icon are hidden.
 */
using UnityEngine;
using TELVOVIO.Engine;

public class ShopBooster : BaseMonoBehaviour
{
    /// <summary>
    /// Position of the booster in BoosterManager's full list, set by ShopActions when the item is
    /// built.
    /// </summary>
    public int index { get; set; }

    private Booster m_booster = null;
    private bool m_selected = false;

    public UILabel m_countLabel;
    public UISprite m_tockenIcon;
    public GameObject m_textureCheck;
    public UILabel m_txtBoosterName;
    public GameObject m_backgroundOrange;
    public UISprite m_pastille;
    // Use this for initialization

    void Start()
    {
        if (m_textureCheck != null) m_textureCheck.SetActive(false);
        m_countLabel.gameObject.SetActive(!OfflineModeManager.IsTraining());
        m_tockenIcon.gameObject.SetActive(!OfflineModeManager.IsTraining());
    }

    void OnEnable()
    {
        m_countLabel.gameObject.SetActive(!OfflineModeManager.IsTraining());
        m_tockenIcon.gameObject.SetActive(!OfflineModeManager.IsTraining());
    }

    private void Update()
    {
        // Everything is redrawn every frame, so changes to the flag or the booster's price show on
        // the next frame without extra calls.
        CheckIfSelected();
        GetBoosterInfo();
    }

    public void SetSelected(bool a_selected)
    {
        m_selected = a_selected;
    }

    private void CheckIfSelected()
    {
        if (m_textureCheck != null)
            m_textureCheck.SetActive(m_selected);
        if (m_backgroundOrange != null)
            m_backgroundOrange.SetActive(m_selected);
    }

    private void GetBoosterInfo()
    {
        m_countLabel.text = price.ToString();

        if (OfflineModeManager.IsTraining())
        {
            m_countLabel.gameObject.SetActive(false);
            m_tockenIcon.gameObject.SetActive(false);
        }
    }

    public Booster booster
    {
        get
        {
            return m_booster;
        }
        set
        {
            m_booster = value;
            // name here is this class's own property, which hides the inherited object name, so
            // the label shows the booster's name.
            m_txtBoosterName.text = name;
            m_pastille.atlas = atlas;
            m_pastille.spriteName = sprite;
        }
    }

    public int price
    {
        get
        {
            // -1 is the no-booster value that ShopActions.OnBoosterClick treats as not clickable.
            return m_booster == null ? -1 : m_booster.RemotePrice;
        }
    }

    public string sprite
    {
        get
        {
            return m_booster == null ? string.Empty : m_booster.m_sprite;
        }
    }

    public UIAtlas atlas
    {
        get
        {
            return m_booster == null ? null : m_booster.Atlas;
        }
    }

    public string description
    {
        get
        {
            return m_booster == null ? string.Empty : m_booster.Description;
        }
    }

    public string name
    {
        get
        {
            return m_booster == null ? string.Empty : m_booster.Name;
        }
    }

    public string type
    {
        get
        {
            return m_booster == null ? string.Empty : m_booster.m_type;
        }
    }
}
