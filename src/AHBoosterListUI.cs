/*
 * Builds and animates the booster row. AddBooster creates an item through CreateBoosterUI, parents
 * the booster under it and registers its icon. AnimateOnStart slides every item by a shared offset
 * with staggered tweens. When the last tween ends, AnimationOver moves that offset onto the list
 * itself, and ResetList undoes the shift. The offset is m_animTarget's local position, or 600
 * units up when there is no target.
 */
using CasualUtilities;
using UnityEngine;
using System.Collections.Generic;

public class AHBoosterListUI : BoosterListUI
{
    #region singleton
    private static AHBoosterListUI _instance;

    /// <summary>
    /// Cached on first use from the scene object named BoosterListUI; throws if no such object
    /// exists.
    /// </summary>
    public static AHBoosterListUI Instance
    {
        get
        {
            if (_instance == null)
                _instance = GameObject.Find("BoosterListUI").GetComponent<AHBoosterListUI>();
            return _instance;
        }
    }
    #endregion

    [Space(5)]
    public GameObject BoosterUIPrefab;

    public AHBoosterUI BoosterUIPrefab2;

    public int BoosterSpriteWidth = 45;
    public int BoosterSpriteHeight = 45;

    public UIAtlas m_backgroundsAtlas;
    public List<string> m_backgroundsIDs;

    [Space(10)]
    public Transform m_animTarget;
    public AnimationCurve m_animCurve;
    public float m_animDelay = 0.3f;
    public float m_animDuration = 0.8f;
    public float m_animStepDelay = 0.25f;

    protected AHBoosterUI CreateBoosterUI()
    {

        if (BoosterUIPrefab == null)
        {
            return null;
        }

        GameObject newBoosterUI = NGUITools.AddChild(this.gameObject, BoosterUIPrefab.gameObject);
        if (newBoosterUI == null)
        {
            return null;
        }
        newBoosterUI.SetActive(true);

        UIWidget widget = newBoosterUI.GetComponent<UIWidget>();
        // An item without a UIWidget cannot be sized or layered, so the clone is destroyed.
        if (widget == null)
        {
            Destroy(newBoosterUI.gameObject);
            return null;
        }

        if (m_widgetComponent != null)
        {
            widget.depth = m_widgetComponent.depth + 1;
        }

        widget.SetDimensions(ListItemWidth, ListItemHeight);

        var button = newBoosterUI.GetComponent<UIButton>();

        // Every state color is white, so pressing or disabling the button never tints the item.
        button.tweenTarget = button.gameObject;
        button.duration = 0.2f;
        button.defaultColor = Color.white;
        button.hover = Color.white;
        button.pressed = Color.white;
        button.disabledColor = Color.white;

        if (newBoosterUI != null && m_backgroundsAtlas != null && m_backgroundsIDs != null && m_backgroundsIDs.Count > 0)
        {
            // Picks one background sprite name at random for each item; an empty entry leaves that
            // item without a background.
            int index = Random.Range(0, m_backgroundsIDs.Count);

            if (!string.IsNullOrEmpty(m_backgroundsIDs[index]))
            {
                UISprite backgroundSprite = NGUITools.AddChild<UISprite>(newBoosterUI.gameObject);

                backgroundSprite.atlas = m_backgroundsAtlas;
                backgroundSprite.spriteName = m_backgroundsIDs[index];
                backgroundSprite.type = UIBasicSprite.Type.Simple;
                backgroundSprite.flip = UIBasicSprite.Flip.Nothing;
                backgroundSprite.color = Color.white;
                backgroundSprite.depth = widget.depth - 1;
                backgroundSprite.width = ListItemWidth;
                backgroundSprite.height = ListItemHeight;
                backgroundSprite.name = "Background";
            }
        }

        return newBoosterUI.GetComponent<AHBoosterUI>();
    }

    public override void AddBooster(Booster booster)
    {
        AHBoosterUI boosterUI = CreateBoosterUI();

        if (boosterUI == null)
        {
            return;
        }
        // Moves the shop button out to the list level, making it a sibling of the item rather than
        // a child.
        boosterUI.m_shopButton.transform.parent = boosterUI.transform.parent;

        booster.transform.parent = boosterUI.transform;
        booster.transform.localPosition = Vector3.zero;

        boosterUI.RegisterBooster(booster, BoostersAtlas, BoosterSpriteWidth, BoosterSpriteHeight);

        m_boosterIcons.Add(boosterUI.gameObject);

        m_markedAsChanged = true;
    }

    public int AnimateOnStart(EventDelegate.Callback completionListener)
    {
        if (!HorizontalList)
        {
            VerticalUpdateListUI();
        }
        else
        {
            HorizontalUpdateListUI();
        }

        Vector3 delta;
        if (m_animTarget != null)
            delta = m_animTarget.localPosition;
        else
            delta = new Vector3(0, 600, 0);

        int index = 0;
        foreach (GameObject booster in m_boosterIcons)
        {
            var tween = booster.AddComponent<TweenPosition>();
            tween.from = booster.transform.localPosition;
            tween.to = booster.transform.localPosition + delta;
            tween.duration = m_animDuration;
            // Staggers the starts: with the defaults, the third item (index 2) waits 0.3 + 2 ×
            // 0.25 = 0.8 s and then moves for 0.8 s.
            tween.delay = m_animDelay + index * m_animStepDelay;
            tween.animationCurve = m_animCurve;
            tween.ignoreTimeScale = false;

            // The listener is attached to every tween, so it fires once per item; the returned
            // count tells the caller how many calls to expect.
            tween.AddOnFinished(new EventDelegate(completionListener));

            ++index;

            // Only the last item's tween triggers AnimationOver; with no items it never runs and 0
            // is returned.
            if (index == m_boosterIcons.Count)
                tween.AddOnFinished(new EventDelegate(AnimationOver));

        }

        return index;
    }

    void AnimationOver()
    {
        Vector3 delta;
        if (m_animTarget != null)
            delta = m_animTarget.localPosition;
        else
            delta = new Vector3(0, 600, 0);

        foreach (GameObject booster in m_boosterIcons)
        {
            // Pulls each item back by the offset and pushes the list forward by it, which keeps
            // on-screen positions unchanged while returning items to their laid-out local spots.
            booster.transform.localPosition -= delta;
        }

        this.transform.localPosition += delta;
    }

    public void ResetList()
    {
        m_boosterIcons.Clear();

        Vector3 delta;
        if (m_animTarget != null)
            delta = m_animTarget.localPosition;
        else
            delta = new Vector3(0, 600, 0);

        // Reverses the shift AnimationOver applied, so it restores the original position only
        // after one completed animation.
        this.transform.localPosition -= delta;
    }
}
