// The game scene (MenuParameters.gameSceneName): a round. Its roots are the objects the round's
// scripts find by name ("Game Manager", "Grid", "BoosterListUI", "Overlay", the UI root's
// "Camera", the main camera) or reach through their fields; the round's data (GameSettings and its
// sub-settings, the item and booster prefab views) is in Resources/Game. Start runs in the order
// the components are added, so the sounds (then DCSyncher, which mutes them as the game settings
// say) and the UI that listen to the round come before the Game Manager that starts it.
using System.Collections.Generic;
using CasualUtilities;
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		public const string Game = "gameScene";

		static void RegisterGame()
		{
			UnityHost.RegisterScene(Game, BuildGame);
		}

		static void BuildGame()
		{
			Managers();
			GameObject camera = Add(null, "Main Camera", typeof(Camera));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0f, 0f, -10f);
			SoundManager sounds = Add<SoundManager>(null, "SoundManager");
			Set(sounds, "m_channelsCount", 8);
			List<SoundsCollection> collections = new List<SoundsCollection>();
			foreach (string sound in new string[] { "ObjectFillGrid", "CounterStart", "CounterEnd", "Combo1", "Combo2", "Combo3", "Combo4", "WrongItem", "GameOver", "ObjectHint", "BoosterJoker", "BoosterReset" })
				collections.Add(Add<SoundsCollection>(sounds.gameObject, sound));
			Set(sounds, "m_initSoundsCollectionsList", collections);
			sounds.gameObject.AddComponent<DCSyncher>();

			GameObject ui = UIRootObject();
			Add<UITexture>(ui, "Overlay").enabled = false;
			GameObject gridUI = Add(ui, "GridBackground", typeof(UITexture), typeof(GridResize));

			ChronoUI chrono = Add<ChronoUI>(ui, "ChronoUI");
			Set(chrono, "m_label", Label(chrono.gameObject, "Time"));
			Set(chrono, "m_countDownLabel", Label(chrono.gameObject, "CountDown"));
			Set(chrono, "m_countDownLabelFixed", Label(chrono.gameObject, "CountDownShadow"));
			Set(chrono, "m_needleTransform", Add(chrono.gameObject, "Needle").transform);
			Set(chrono, "m_backgroundTransform", Add(chrono.gameObject, "Background").transform);
			ScoreUI score = Add<ScoreUI>(ui, "ScoreUI");
			Set(score, "m_scoreLabel", Label(score.gameObject, "Score", "0"));
			Add(ui, "ComboUI", typeof(UIProgressBar), typeof(ComboUI)).GetComponent<UIProgressBar>().value = 0f;
			DetectiveUI detective = Add<DetectiveUI>(ui, "DetectiveUI");
			Set(detective, "m_detectiveItemDescLabel", Label(detective.gameObject, "ItemDesc"));
			Add(ui, "PauseButton", typeof(UISprite), typeof(UIButton), typeof(PauseButton));
			Set(Add(ui, "BoosterListUI", typeof(UIWidget), typeof(AHBoosterListUI)).GetComponent<AHBoosterListUI>(), "BoosterUIPrefab", "Game/BoosterUI");

			GameManager manager = Add<GameManager>(null, "Game Manager");
			Set(manager, "Settings", "Game/GameSettings");
			Set(Add<Grid>(null, "Grid"), "m_gridUI", gridUI);
			Add<Detective>(null, "Detective");
			Add<Timer>(null, "Timer");
			Add<Combo>(null, "Combo");
			AddInGameBoosters(manager);
		}
	}
}
