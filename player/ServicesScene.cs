// The background services' part of the menu scene: the managers that it holds beside the common
// ones (news, local notifications, the other games, attribution), the discovery panel's list, the
// tweeners of the connection icon and label, and the debug tools of a development build.
using System;
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		static void AddServices(GameObject menu)
		{
			GameObject services = Add(null, "Services");
			foreach (Type type in new Type[] { typeof(NewsManager), typeof(LocalNotificationsManager), typeof(TELVOVIO.Engine.GameManager), typeof(AppsFlyerManager) })
				Add(services, type.Name, type);

			// The connection icon shows again and the label hides when the server answers after a loss.
			foreach (string name in new string[] { "MenuPanel/TopArea/Ping", "MenuPanel/TopArea/PingLabel" })
				menu.transform.Find(name).gameObject.AddComponent<Tweener>();

			// The other games: one item view per game, made from the hidden model item; a click on a copy
			// calls DiscoverGame with that copy, as the item's button was wired in the scene.
			GameObject panel = menu.transform.Find("DiscoveryPanel").gameObject;
			DiscoveryActions discovery = panel.AddComponent<DiscoveryActions>();
			GameObject game = Add(panel, "Game", typeof(UIWidget), typeof(ModelView), typeof(UIButton));
			EventDelegate choose = new EventDelegate(discovery, "DiscoverGame");
			choose.parameters = new EventDelegate.Parameter[] { new EventDelegate.Parameter { obj = game } };
			game.GetComponent<UIButton>().onClick.Add(choose);
			Add(game, "Icon", typeof(UITexture), typeof(PictureLoader));
			Label(game, "Name");
			Set(discovery, "prefabGame", game);
			Set(discovery, "gameListView", Add(panel, "Games", typeof(UIGrid), typeof(UIScrollView)));
			Set(discovery, "loading", Add(panel, "Loading"));

			// The debug tools: the tweaker's corner icon and window, the frame rate, the popup tests.
			GameObject debug = Add(null, "DebugTools");
			InGameTweaker tweaker = Add<InGameTweaker>(debug, "InGameTweaker");
			Set(tweaker, "_SettingTexture", new Texture2D(1, 1) { name = "Tweaker" });
			Set(tweaker, "mail", new SendMail.Mail { from = "tweaker@localhost", to = "developers@localhost", subject = "Tweaks" });
			Set(tweaker, "creds", new SendMail.Credentials());
			Set(tweaker, "server", new SendMail.SMTPServer { host = "localhost", port = 25, enableSSL = false });
			Set(Add<FrameRateManager>(debug, "FrameRateManager"), "autoUpdate", true);
			Add<FrameRateDisplay>(debug, "FrameRateDisplay");
			Null(Add<PopUpTests>(debug, "PopUpTests"), "customContent");
		}
	}
}
