/*
 * End-of-game popup that shows the crystal multiplier tiers and animates the bonus crystals into
 * the score screen. It shares state through statics: endGameMultiplierJson, scoreScreenInstance
 * and targetCrystalEndAnim. Show reads endGameMultiplierJson without a null check, so it must be
 * assigned first. Show creates the prefab, fills the slots and starts a repeating countdown.
 * Pressing OK once either runs the crystal animation, which closes itself after 1.5 s, or closes
 * straight away. Closing hides the tweener, then runs onResumeGame and destroys the instance.
 */
using UnityEngine;
using TELVOVIO.Engine;
using System;
using System.Collections.Generic;
using TELVOVIO.ClanOfTheCloud;
using System.Collections;

namespace TELVOVIO.Engine
{
public class PopupMultiplier : Singleton<PopupMultiplier>
{
    /// <summary>
    /// The live popup, or null. Show sets it, DestroyPopup clears it, and Toggle uses it to choose
    /// between opening and closing.
    /// </summary>
    public static PopupMultiplier m_instance;

    public static CloudBuilder_BatchObjects.EndGameMultiplierJson endGameMultiplierJson;

    public GameObject prefabCrystal;
    public GameObject[] slots;
    public GameObject prefabMaxSlot;

    public GameObject[] crystalsAnimations;

    public List<UIWidget> widgetToDisapear;
    public GameObject panelAnimation;

    public EventDelegate onResumeGame;

    public UILabel hurryText = null;
    public UILabel txtAddCrystals = null;

    public Tweener tweenerPopup = null;

    public bool buttonOkPressed = false;

    public static ScoreScreenActions scoreScreenInstance;

    public static Transform targetCrystalEndAnim;


    void Start()
    {
    }

    /// <summary>
    /// Depth-first walk that collects the topmost UIWidget on each branch for fading out. The
    /// children of a found widget are not visited. The winning crystal animation object and
    /// everything under it are skipped, so that object stays visible.
    /// </summary>
    void FindWidgetToDisapear(Transform transform)
    {
        if (transform.gameObject == crystalsAnimations[endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex])
        {
            return;
        }
        UIWidget widget = transform.GetComponent<UIWidget>();
        if (widget != null)
        {
            widgetToDisapear.Add(widget);
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                FindWidgetToDisapear(transform.GetChild(i));
            }
        }
    }

    public static void Toggle(SuccessDelegate _onResumeGame)
    {
        if (m_instance == null)
            Show(_onResumeGame);
        else
            m_instance.ClosePopup();

        // m_instance is still null after Show if the prefab failed to load, and this check covers
        // that case. The callback is only used later, when ClosePopup queues it.
        if (_onResumeGame != null && m_instance != null)
        {
            m_instance.onResumeGame = new EventDelegate(delegate()
            {
                _onResumeGame();
            });
        }
    }

    public static void Show(SuccessDelegate _onResumeGame)
    {
        GameObject prefab = ResourcesManager.Load("PopupMultiplier") as GameObject;
        if (prefab == null)
            return;

        m_instance = UnifiedUIRootTools.AddChild(prefab).GetComponent<PopupMultiplier>();

        if (Singleton<AnalyticsManager>.Instance != null)
        {
            Singleton<AnalyticsManager>.Instance.OpenPageEvents("Crystals Multiplier");

            Singleton<AnalyticsManager>.Instance.CrystalsMultiplier(
                (float)endGameMultiplierJson.multiplier,
                (int)endGameMultiplierJson.crystalsWonWithMultiplier);
        }
            
        for (int i = 0; i < m_instance.slots.Length; i++)
        {
            GameObject slot = m_instance.slots[i];
            MultiplierSlot multiplierSlot = slot.GetComponent<MultiplierSlot>();
            multiplierSlot.SetGameNumber(i);
            // For example, a multiplier of 0.25 gives "+25%". Slot 0 always gets empty text.
            string text = "+" + ((float)endGameMultiplierJson.multipliers[i] * 100.0f) + "%";
            if (i == 0)
            {
                text = string.Empty;
            }
            multiplierSlot.SetReward(text);


            // Slots before the player's multiplier index show as done, the index itself as active,
            // and later slots as inactive. For example, index 2 gives done, done, active,
            // inactive.
            if (i == (int)endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex)
            {
                multiplierSlot.SetBG(SlotBG.active);
            }
            else if (i < (int)endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex)
            {
                multiplierSlot.SetBG(SlotBG.done);
            }
            else
            {
                multiplierSlot.SetBG(SlotBG.inactive);
            }
        }

        // The fade list is rebuilt on each Show, before any animation can read it.
        m_instance.widgetToDisapear = new List<UIWidget>();
        m_instance.FindWidgetToDisapear(m_instance.transform);

        m_instance.hurryText.text = string.Empty;

        // UpdateLabels schedules itself every 0.9 s from now on, so this starts the countdown
        // loop.
        m_instance.UpdateLabels();

        m_instance.tweenerPopup.Show();
    }

    void StartCrystalAnimation()
    {
        // With a multiplier index above 0, the winning slot moves forward while the other
        // collected widgets fade. Index 0 goes straight to the crystal count animation.
        if (endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex > 0)
        {
            StartCoroutine(AnimationCrystalWon());

            foreach (UIWidget widget in widgetToDisapear)
            {
                StartCoroutine(DisappearWidget(widget));
            }
        }
        else
        {
            StartCoroutine(AnimationCrystals(0));
        }
    }

    /// <summary>
    /// Clears the winning slot's anchors and reparents it under panelAnimation. It then waits one
    /// frame so its new layout position can be read, puts it back at the old position and eases it
    /// toward the new one while scaling it toward 2.
    /// </summary>
    IEnumerator AnimationCrystalWon()
    {

        UIWidget widget = crystalsAnimations[endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex].GetComponent<UIWidget>();

        Vector3 startPosition = widget.transform.position;

        widget.leftAnchor.target = widget.rightAnchor.target = widget.topAnchor.target = widget.bottomAnchor.target = null;

        NGUITools.AddChildNoPrefab(panelAnimation, widget.gameObject);
        NGUITools.MarkParentAsChanged(widget.gameObject);
        NGUITools.BringForward(widget.gameObject);

        widget.transform.Find("FX").gameObject.SetActive(true);
        txtAddCrystals = widget.transform.Find("Label").GetComponent<UILabel>();
        txtAddCrystals.gameObject.SetActive(true);
        txtAddCrystals.text = "+ " + endGameMultiplierJson.crystalsWonWithMultiplier;

        yield return null;

        Vector3 endPosition = widget.transform.position;

        widget.transform.position = startPosition;

        float duration = 1.0f;
        float t = 0.0f;

        // The loop runs for about 2 s. Each frame lerps by deltaTime, so the motion slows as it
        // nears the target rather than landing on it exactly.
        while (t < duration * 2)
        {
            t += Time.deltaTime;

            widget.transform.position = Vector3.Lerp(widget.transform.position, endPosition, Time.deltaTime * duration);
            widget.transform.localScale = Vector3.Lerp(widget.transform.localScale, Vector3.one * 2, Time.deltaTime * duration);

            yield return null;
        }

        StartCoroutine(AnimationCrystals(0));
    }

    IEnumerator DisappearWidget(UIWidget widget)
    {
        // Alpha drops by deltaTime each frame, so a fully opaque widget disappears in about one
        // second.
        while (widget.color.a > 0)
        {
            widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, widget.color.a - Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Recursive coroutine. Each step spawns one flying crystal, shows the remaining count, updates
    /// the score screen's progress, waits 0.02 s and restarts with nb increased by max(1,
    /// total/20). For example, 50 crystals step by 2, giving 25 spawns, and 7 crystals step by 1.
    /// </summary>
    IEnumerator AnimationCrystals(int nb)
    {
        if (nb < (int)endGameMultiplierJson.crystalsWonWithMultiplier)
        {
            GameObject crystal = NGUITools.AddChild(panelAnimation, prefabCrystal);
            NGUITools.BringForward(crystal);

            AnimationBoosterToken anim = crystal.GetComponent<AnimationBoosterToken>();
            if (anim != null)
            {
                // The crystal flies from the winning slot to targetCrystalEndAnim only when that
                // target is set. Otherwise the animation's own positions are kept.
                if (targetCrystalEndAnim != null)
                {
                    anim.positionEnd = targetCrystalEndAnim;
                    anim.positionStart = slots[endGameMultiplierJson.playerCrystalMultiplier.multiplierIndex].transform;
                }
            }
            crystal.SetActive(true);
            crystal.transform.parent = transform;

            txtAddCrystals.text = "+ " + ((int)endGameMultiplierJson.crystalsWonWithMultiplier - nb);

            if (scoreScreenInstance != null)
            {
                // During the steps the displayed progress is the base count plus nb, and the
                // stored count is not changed yet.
                scoreScreenInstance.SetJadcrystalProgress((int)scoreScreenInstance.m_finalDorrolixCristalCount + nb);
            }

            yield return new WaitForSeconds(0.02f);

            StartCoroutine(AnimationCrystals(nb + Mathf.Max(1, (int)endGameMultiplierJson.crystalsWonWithMultiplier / 20)));
        }
        else
        {
            // Once nb reaches or passes the total, the counter shows zero, the score screen gets
            // the exact total once, and the popup closes 1.5 s later.
            txtAddCrystals.text = "+ 0";

            if(scoreScreenInstance != null)
            {
                scoreScreenInstance.SetJadcrystalProgress((int)scoreScreenInstance.m_finalDorrolixCristalCount + (int)endGameMultiplierJson.crystalsWonWithMultiplier);
                scoreScreenInstance.m_finalDorrolixCristalCount += (int)endGameMultiplierJson.crystalsWonWithMultiplier;
            }
            
            Invoke("ClosePopup", 1.5f);
        }
    }

    public void ClosePopup()
    {
        // Both callbacks run when the hide tween finishes, in this order: resume the game first,
        // then DestroyPopup.
        tweenerPopup.callbackOnHidden.Add(onResumeGame);
        tweenerPopup.callbackOnHidden.Add(new EventDelegate(delegate()
        {
            DestroyPopup();
        }));
        tweenerPopup.Hide();
    }

    public void ButtonOkPressed()
    {
        // The flag makes OK work only once for each popup.
        if (buttonOkPressed)
        {
            return;
        }
        buttonOkPressed = true;

        if ((int)endGameMultiplierJson.crystalsWonWithMultiplier > 0)
        {
            StartCrystalAnimation();
        }
        else
        {
            ClosePopup();
        }
    }

    public void UpdateLabels()
    {
        // It reschedules before the active check, so the 0.9 s loop continues while the object is
        // inactive and stops only when the object is destroyed.
        Invoke("UpdateLabels", 0.9f);

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        hurryText.text = string.Empty;

        DateTime endTime = CloudBuilderManager.IsoStringToDateTime(endGameMultiplierJson.endBonusMultiplierTime);
        // The local UTC time is shifted by the stored server offset before it is compared with the
        // bonus end time. Both identical spans come from this comparison.
        DateTime nowWithDeltaTime = DateTime.UtcNow.Add(endGameMultiplierJson.deltaTimeWithServer);
        TimeSpan deltaHour = endTime - nowWithDeltaTime;
        TimeSpan deltaMinute = endTime - nowWithDeltaTime;

        if (deltaHour > new TimeSpan(0))
        {
            string text = LocalizationManager.Get("PopupMultiplierHurryText");
            string str = deltaMinute.ToCountdown();
            // The countdown is wrapped in NGUI bold and colour tags and inserted into the
            // localized text with string.Format.
            hurryText.text = string.Format(text, "[b][c][fad500]" + str + "[-][/c][/b]");
        }
        else
        {
            hurryText.text = LocalizationManager.Get("PopupMultiplierTooLateText");
        }
    }

    public void test()
    {
        StartCrystalAnimation();
    }

    /// <summary>
    /// Static, so it acts on m_instance rather than on a caller. Clearing it lets the next Toggle
    /// open a new popup.
    /// </summary>
    static void DestroyPopup()
    {
        UnifiedUIRootTools.RemoveChild(m_instance.gameObject);
        m_instance = null;
    }
}
}
