/*
 * Holds the menu scene's settings in an asset loaded from the Resources path. Get loads it again
 * on every call and returns null if the asset is missing or of another type. MenuActions reads it
 * in Start and in PreloadGame.
 */
using UnityEngine;

public class MenuParameters : TELVOVIO.Engine.BaseScriptableObject
{
	public static string path = "DreamcatcherParameters/MenuParameters";

	public static MenuParameters Get()
	{
		return Resources.Load(path) as MenuParameters;
	}
	
	[TELVOVIO.ReadOnly]
	public string moviePath = string.Empty;

	
	public Option[] options;
	public bool displayBoosterHelpOption;

	[System.Serializable]
	public class Option
	{
		public string key;
		public string title;
	}

	public MenuSkinParameters skinParams;
	public TELVOVIO.Engine.BoosterParameters boosterParams;

	public TextAsset localizationFile;

	public ScreenOrientationRotated screenOrientation;

	[TELVOVIO.SceneName(true)]
	public string gameSceneName;

	[TELVOVIO.SceneName(true)]
	public string menuSceneName;

	[System.Serializable]
	public class TutorialScenes {
		public GameObject tutorialCheckerPrefab;
		[TELVOVIO.SceneName(true)]
		public string gameSceneName;
		[TELVOVIO.SceneName(true)]
		public string tutorialSceneName;
	}

	/// <summary>
	/// MenuActions instantiates tutorialCheckerPrefab on Start only when it is set, and this
	/// group's scene names are not read there.
	/// </summary>
	public TutorialScenes ifThereIsTutorialScene;

	public GameObject MapPrefab = null;
}
