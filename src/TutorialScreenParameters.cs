/*
 * A ScriptableObject holding the start tutorial's settings: switches to disable it or always show
 * it, the ObscuredString key of the per-player shown flag, and the list of page contents. The
 * default asset lives at the Resources path held in path, and Get loads it on every call without
 * caching.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Container class for localization keys of texts to be displayed at the start of the game.
/// </summary>
public class TutorialScreenParameters : TELVOVIO.Engine.BaseScriptableObject
{
    public bool m_disableTutorial = false;

    public bool m_forceShowTutorial = false;

    /// <summary>
    /// The key used in the critical pool to save the player pref linked to the display of the tutorial. 
    /// </summary>
    public ObscuredString m_playerPrefKey = "ShowTutorial";

    /// <summary>
    /// This path is relative to a Resources folder, and both Get and TutorialScreenActions load the
    /// asset from here.
    /// </summary>
    public static string path = "DreamcatcherParameters/TutorialScreenParameters";

    public static TutorialScreenParameters Get()
    {
        return Resources.Load(path) as TutorialScreenParameters;
    }

    /*****************************************************************************
     * TEXTS & TAILORING CONTENT
     * ***************************************************************************/

    /// <summary>
    /// All the content that the tutorial must display
    /// </summary>
    public TutorialScreenPageParameters[] m_content;


    /*****************************************************************************
     * HELPER SYSTEMS
     * ***************************************************************************/
    public UIWidget m_shortHelpWidget;
}
