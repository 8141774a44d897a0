/*
 * Extends the base booster button with an icon sprite taken from the booster's icon name. It keeps
 * the icon's color matched to the button every frame and opens the booster popup for its type
 * during a running game.
 */
using CasualUtilities;
using UnityEngine;

public class AHBoosterUI : BoosterUI
{
    UISprite m_icon;
    public EventDelegate m_onBuyBooster;
    public EventDelegate m_onBoosterPopupClose;

    public void RegisterBooster(Booster booster, UIAtlas atlas, int width, int height)
    {
        base.RegisterBooster(booster, atlas, width, height);

        int widgetDepth = 0;
        var widget = this.gameObject.GetComponent<UIWidget>();
        if (widget != null)
        {
            widgetDepth = widget.depth;
        }

        if (atlas != null)
        {
            m_icon = NGUITools.AddChild<UISprite>(this.gameObject);
            if (m_icon)
            {
                m_icon.name = "Icon";
                m_icon.atlas = atlas;
                m_icon.spriteName = m_booster.m_iconName;
                m_icon.width = width;
                m_icon.height = height;
                m_icon.type = UIBasicSprite.Type.Simple;
                m_icon.flip = UIBasicSprite.Flip.Nothing;
                m_icon.color = m_buttonComponent.defaultColor;
                m_icon.depth = widgetDepth + 2;     // To give the icon the highest depth

                Vector3 newIconPos = m_icon.transform.position;
                newIconPos.z = newIconPos.z - 1;
                m_icon.transform.position = newIconPos;
            }
        }
    }

    public override void Update()
    {
        // Runs the base color update first, then copies the button's default color onto the icon
        // so both stay in step.
        UpdateColor();
        if (m_icon && m_buttonComponent)
            m_icon.color = m_buttonComponent.defaultColor;
    }

    public void ShowBoosterPopup()
    {
        // OnClickAchatBooster is called only when ShowBooster returns true; outside a running game
        // nothing happens.
        if (Detective.GameRunning)
            if (PopupBooster.ShowBooster(m_booster.m_type, m_onBuyBooster, m_onBoosterPopupClose))
                GameManager.Instance.pauseButton.OnClickAchatBooster();
    }
}
