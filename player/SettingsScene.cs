// The menu scene's scene buttons (LoadSceneButton, StartMenuButton, ReplayButton), each loading
// the scene it names. The settings, tutorial and web links need nothing here: the settings
// button is the menu's, and the panels come from their prefab views in Resources
// (GlobalGameSettingsEventCatcher, PopUpPanel, TutorialScreenActionsPortraitPrefab).
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		static void AddSettings(GameObject menuRoot)
		{
			GameObject buttons = Add(null, "SceneButtons");
			LoadSceneButton load = Add(buttons, "LoadSceneButton", typeof(UISprite), typeof(LoadSceneButton)).GetComponent<LoadSceneButton>();
			load.sceneName = MenuParameters.Get().gameSceneName;
			Null(load, "transitionPrefab");
			UIButton start = Button(buttons, "StartMenuButton", "Start", null);
			EventDelegate.Add(start.onClick, start.gameObject.AddComponent<StartMenuButton>().StartGameScene);
			UIButton replay = Button(buttons, "ReplayButton", "Replay", null);
			EventDelegate.Add(replay.onClick, replay.gameObject.AddComponent<ReplayButton>().Replay);
		}
	}
}
