/*
 * Starts a round: at Start it builds a fresh BoostersManager, links it to the booster list UI,
 * instantiates a copy of every booster prefab listed in Settings and registers each copy, marks as
 * inactive those that BoosterManager.Instance does not report as selected, and then calls
 * Detective.InitGame. OnAchatBooster later reactivates and unlocks the registered boosters of a
 * given type, reapplies passive boosters and flags the list UI as changed.
 */
using UnityEngine;
using System;
using CasualUtilities;
using TELVOVIO.Engine;
using Booster = CasualUtilities.Booster;

///<summary>
/// This class manages the game running. Mainly used as an init point.
///</summary>
public class GameManager : MonoBehaviour
{
    public AHBoosterListUI m_boostersListUI;

    private static GameManager _instance;
    public static GameManager Instance
    {
        // Lazily caches the GameManager component found on the scene object named "Game Manager";
        // the scene lookup runs only while no instance is cached.
        get { return _instance != null ? _instance : (_instance = GameObject.Find("Game Manager").GetComponent<GameManager>()); }
    }

    public GameSettings Settings;

    public BoostersManager BoostersManager { get; private set; }

    public int indexButtonAchatBooster;
    public GameObject btnAchatBooster;
    public PauseButton pauseButton;

    void Awake()
    {
        if (Settings == null)
            return;
    }

    // Use this for initialization
    void Start()
    {
        //Initialize boosters
        BoostersManager = new BoostersManager();
        m_boostersListUI.LinkBoostersManager(BoostersManager);
        foreach (GameObject obj in Settings.Boosters.AvailableBoosters)
        {
            GameObject boostObj = Instantiate(obj) as GameObject;
            if (boostObj)
                BoostersManager.AddBooster(boostObj.GetComponent<Booster>());
            if(!BoosterManager.Instance.IsSelected((obj.GetComponent<Booster>()).m_type))
                boostObj.GetComponent<Booster>().Inactive = true;
            
        }
        
        Detective.InitGame();
        
    }

    public void OnAchatBooster(string a_typeBooster)
    {
        foreach (Booster boost in BoostersManager.Boosters)
        {
            // Every booster whose m_type equals the argument is changed, because the loop does not
            // stop at the first match.
            if (a_typeBooster.Equals(boost.m_type))
            {
                boost.Inactive = false;
                boost.Locked = false;
            }
        }
        // Passive boosters are reapplied only after all flags are updated, so the newly unlocked
        // boosters are included.
        BoostersManager.ApplyPassiveBoosters();
        AHBoosterListUI.Instance.MarkAsChanged();
    }
    public void OnBoosterPopupClose()
    {
        pauseButton.Resume();
    }
}
