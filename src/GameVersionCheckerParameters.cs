/*
 * Settings asset holding the scene to open after the version check and a transition flag; Get
 * reloads it from Resources on each call.
 */
using UnityEngine;
using TELVOVIO;
using TELVOVIO.Engine;

[ExecuteInEditMode] 
public class GameVersionCheckerParameters : BaseScriptableObject
{
    [SceneName(true)]
    public string nextScene;
    public bool   useTransition = false;

    public static string path = "DreamcatcherParameters/GameVersionCheckerParameters";

    public static GameVersionCheckerParameters Get()
    {
        return Resources.Load(path) as GameVersionCheckerParameters;
    }

}
