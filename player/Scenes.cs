// The game's scenes as the host builds them: each one its root objects by name with their
// components and the field values that matter; the rest comes from the engine stand-in's
// deserialization rule and the prefab views in Resources. Scene names are those that the scripts
// and the parameter assets load.
using System;
using System.Collections.Generic;
using TELVOVIO.ClanOfTheCloud;
using TELVOVIO.Engine;
using UnityEngine;

namespace Player
{
	static partial class Scenes
	{
		/// <summary>
		/// These are the names under which Register maps each builder; the game scene's name, Game,
		/// is declared beside its own builder.
		/// </summary>
		public const string Boot = "LogoScreen";
		public const string Menu = "MenuScene";

		/// <summary>
		/// Host.Start calls this before the first scene loads; each name is paired with the method
		/// that builds its roots.
		/// </summary>
		public static void Register()
		{
			UnityHost.RegisterScene(Boot, BuildBoot);
			UnityHost.RegisterScene(Menu, BuildMenu);
			RegisterGame();
		}

		// ---- Helpers ----

		public static GameObject Add(GameObject parent, string name, params Type[] components)
		{
			// Made without a parent, the object is a root of the scene being built, where
			// Host.Find starts its paths.
			GameObject go = new GameObject(name);
			// With false, the child keeps its zero local position instead of its world one.
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			// Each type is added in the order the caller lists it, so Add(ui, "PauseButton",
			// typeof(UISprite), typeof(UIButton), typeof(PauseButton)) puts the sprite on first.
			foreach (Type type in components)
				go.AddComponent(type);
			return go;
		}

		/// <summary>
		/// In the one-component form, the new component is returned rather than its object, so
		/// callers chain Set or field assignments on it.
		/// </summary>
		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			return Add(parent, name, typeof(T)).GetComponent<T>();
		}

		/// <summary>
		/// Members go to UnityHost.Set by name, as private fields like m_boosterGrid; nothing here
		/// checks that the name exists or that the value fits.
		/// </summary>
		public static void Set(object target, string member, object value)
		{
			UnityHost.Set(target, member, value);
		}

		// A button that calls the method of the target when clicked.
		public static UIButton Button(GameObject parent, string name, string text, EventDelegate.Callback onClick)
		{
			UIButton button = Add<UIButton>(parent, name);
			button.gameObject.AddComponent<UISprite>();
			// A null text leaves the button without a child label, as for the shop's OkButton and
			// the profile's tab buttons.
			if (text != null)
				Add<UILabel>(button.gameObject, "Label").text = text;
			if (onClick != null)
				EventDelegate.Add(button.onClick, onClick);
			return button;
		}

		// References that the scene leaves empty.
		public static void Null(object target, params string[] members)
		{
			// Each named member is set to null through the same call as Set, one at a time.
			foreach (string member in members)
				UnityHost.Set(target, member, null);
		}

		/// <summary>
		/// The text defaults to empty, so the label starts blank; callers pass text only for fixed
		/// captions, as "Not you?".
		/// </summary>
		public static UILabel Label(GameObject parent, string name, string text = "")
		{
			UILabel label = Add<UILabel>(parent, name);
			label.text = text;
			return label;
		}

		/// <summary>
		/// This is an input with a child UILabel named Label; the profile's own inputs are built
		/// differently, with a BoxCollider and a Background.
		/// </summary>
		public static UIInput Input(GameObject parent, string name)
		{
			UIInput input = Add<UIInput>(parent, name);
			Add<UILabel>(input.gameObject, "Label");
			return input;
		}

		// The UI root of a scene: UIRoot, its panel and its camera.
		public static GameObject UIRootObject()
		{
			// The root holds UIRoot and UIPanel, and its child Camera holds Camera and UICamera.
			GameObject root = Add(null, "UI Root", typeof(UIRoot), typeof(UIPanel));
			Add(root, "Camera", typeof(Camera), typeof(UICamera));
			return root;
		}

		// The managers that every scene holds; those a former scene kept stay, and this scene's
		// copies of them go, as the Singleton base says.
		public static GameObject Managers()
		{
			// The Managers object itself is marked to stay across loads.
			GameObject managers = Add(null, "Managers");
			Set(managers.AddComponent<Managers>(), "m_dontDestroyOnLoad", true);
			// There are fourteen manager types, each on its own child named after its type, as
			// Managers/AccountManager.
			foreach (Type type in new Type[] { typeof(AntiCheatManager), typeof(LocalizationManager), typeof(CloudBuilderManager), typeof(AccountManager),
				typeof(OfflineModeManager), typeof(PopUpToolsManager), typeof(TweenManager), typeof(AudioSourceManager), typeof(GlobalGameSettingsManager),
				typeof(BoosterManager), typeof(DreamManager), typeof(LogRequestManager), typeof(AndroidKeysManager), typeof(AnalyticsManager) })
			{
				Component manager = Add(managers, type.Name, type).GetComponent(type);
				// AndroidKeysManager and AnalyticsManager get false; the twelve others get true.
				Set(manager, "m_dontDestroyOnLoad", type != typeof(AndroidKeysManager) && type != typeof(AnalyticsManager));
			}
			// These run after the loop, so GetComponentInChildren finds each manager on its child;
			// AccountManager's popup field is given the string EndOfContestPopup.
			Null(managers.GetComponentInChildren<AccountManager>(), "profileMenu");
			Set(managers.GetComponentInChildren<AccountManager>(), "prefabEndOfContestPopup", "EndOfContestPopup");
			Null(managers.GetComponentInChildren<OfflineModeManager>(), "ping_sprite", "ping_label");
			// The localization list holds a single asset, loaded from Resources as Localization.
			Set(managers.GetComponentInChildren<LocalizationManager>(), "m_localizationFiles", new List<TextAsset> { (TextAsset)Resources.Load("Localization", typeof(TextAsset)) });
			return managers;
		}

		// ---- The boot scene: the version check, then the menu ----

		static void BuildBoot()
		{
			// Only the boot scene adds GoogleAnalyticsV4, under the Managers object that this call
			// returns.
			Add(Managers(), "GoogleAnalyticsV4", typeof(GoogleAnalyticsV4));
			GameObject ui = UIRootObject();
			// The checker's two tweeners are its children Loader and Install; the install button
			// sits inside Install and calls OpenStore.
			GameVersionChecker checker = Add<GameVersionChecker>(ui, "GameVersionChecker");
			Set(checker, "_loaderTweener", Add<TweenAlpha>(checker.gameObject, "Loader"));
			TweenAlpha install = Add<TweenAlpha>(checker.gameObject, "Install");
			Set(checker, "_installTweener", install);
			Null(checker, "_sceneTransitionPrefab");
			Button(install.gameObject, "InstallButton", "Install", checker.OpenStore);
		}

		// ---- The menu scene: the login screen, the main menu and the profile ----

		// A panel that shows and hides with a Tweener.
		public static Tweener Panel(GameObject parent, string name)
		{
			// UIWidget and Tweener go on one object; the menu keeps these panels as fields and
			// hides some of them at the end of BuildMenu.
			return Add(parent, name, typeof(UIWidget), typeof(Tweener)).GetComponent<Tweener>();
		}

		static void BuildMenu()
		{
			// Managers come first, as in the boot and game builders.
			Managers();
			GameObject ui = UIRootObject();
			MenuActions menu = Add<MenuActions>(ui, "Menu");
			GameObject go = menu.gameObject;
			Set(menu, "background", Add<UITexture>(go, "Background"));

			// The login screen
			Tweener loginPanel = Panel(go, "LoginPanel");
			// The login form has three steps under LoginPanel: Choice, Inscription and Login; both
			// Back buttons call SwitchToChoice.
			LoginFormManager login = loginPanel.gameObject.AddComponent<LoginFormManager>();
			GameObject choice = Add(loginPanel.gameObject, "Choice");
			Button(choice, "GuestButton", "Play as a guest", login.OnClickGuest);
			Button(choice, "RegisterButton", "Create an account", login.SwitchFromChoiceToInscriptionStep1);
			Button(choice, "LoginButton", "Log in", login.SwitchFromChoiceToLogin);
			Button(choice, "TrainingButton", "Training", login.OnClickTraining);
			GameObject inscription = Add(loginPanel.gameObject, "Inscription");
			Set(login, "inscriptionEmail", Input(inscription, "Email"));
			Set(login, "inscriptionPassword", Input(inscription, "Password"));
			Button(inscription, "ValidButton", "Create the account", login.OnClickInscription);
			Button(inscription, "BackButton", "Back", login.SwitchToChoice);
			GameObject loginStep = Add(loginPanel.gameObject, "Login");
			Set(login, "loginEmail", Input(loginStep, "Email"));
			Set(login, "loginPassword", Input(loginStep, "Password"));
			Button(loginStep, "ValidButton", "Log in", login.OnClickLogin);
			Button(loginStep, "BackButton", "Back", login.SwitchToChoice);
			Set(login, "choiceStep", choice);
			Set(login, "inscriptionStep1", inscription);
			Set(login, "loginStep", loginStep);
			Set(menu, "loginPanel", loginPanel);
			Set(menu, "loginFormManager", login);

			// The main menu
			Tweener menuPanel = Panel(go, "MenuPanel");
			Set(menu, "menuPanel", menuPanel);
			Tweener topArea = Panel(menuPanel.gameObject, "TopArea");
			Set(menu, "topArea", topArea);
			PlayerResources resources = Add(topArea.gameObject, "Resources", typeof(UIPanel), typeof(PlayerResources)).GetComponent<PlayerResources>();
			// Each pair names the object and the field stem: {"Energy", "enerdjinn"} makes Energy
			// with EnergyCollider and Icon under it, and sets enerdjinnIcon and enerdjinnObject;
			// AddPacks wires the three colliders by these paths.
			foreach (string[] names in new string[][] { new string[] { "Crystal", "crystals" }, new string[] { "Energy", "enerdjinn" }, new string[] { "Booster", "booster" } })
			{
				GameObject resource = Add(resources.gameObject, names[0]);
				Add(resource, names[0] + "Collider", typeof(UIButton));
				Set(resources, names[1] + "Icon", Add<UISprite>(resource, "Icon"));
				Set(resources, names[1] + "Object", resource);
			}
			// These look up the objects made by the loop by name, so they must follow it.
			Set(resources, "AccountCrystalsLabel", Label(resources.transform.Find("Crystal").gameObject, "Label"));
			Set(resources, "AccountEnerdjinnsLabel", Label(resources.transform.Find("Energy").gameObject, "Label"));
			Set(resources, "AccountEnerdjinnsTimerLabel", Label(resources.transform.Find("Energy").gameObject, "Timer"));
			Set(resources, "AccountBoostersLabel", Label(resources.transform.Find("Booster").gameObject, "Label"));
			GameObject tokens = Add(resources.gameObject, "DreamTokens");
			Set(resources, "containerDreamTokens", tokens);
			Set(resources, "AccountDreamTokensLabel", Label(tokens, "Label"));
			// The top bar's avatar gets its UIButton only near the end, once the profile it opens
			// exists.
			ProfileAvatar avatarButton = Add<ProfileAvatar>(topArea.gameObject, "AvatarButton");
			Set(avatarButton, "prefabAvatar", "Avatars/AvatarPrefab");
			Set(menu, "avatarButton", avatarButton);
			Set(menu, "iconPing", Add<UISprite>(topArea.gameObject, "Ping"));
			Set(menu, "labelPing", Label(topArea.gameObject, "PingLabel"));
			Tweener playButton = Panel(menuPanel.gameObject, "PlayButton");
			EventDelegate.Add(playButton.gameObject.AddComponent<UIButton>().onClick, menu.LaunchGameOrShowShop);
			Set(menu, "playButton", playButton);
			Set(menu, "playLabel", Label(playButton.gameObject, "Label", "Play"));
			Set(menu, "bottomArea", Panel(menuPanel.gameObject, "BottomArea"));
			GameObject side = Add(menuPanel.gameObject, "SideButtons");
			Set(menu, "menuSideButtons", side);
			Set(menu, "languetteMenuSideButtons", Add<UISprite>(side, "Languette"));
			Set(menu, "buttonDiscovery", Button(side, "DiscoveryButton", "Discovery", menu.ToggleDiscovery).gameObject);
			Set(menu, "buttonLeaderboard", Button(side, "LeaderboardButton", "Leaderboard", menu.ToggleLeaderboard).gameObject);
			Set(menu, "buttonSettings", Button(side, "SettingsButton", "Settings", menu.ToggleSettings).gameObject);
			// The scores button calls a static method and is not stored on the menu.
			Button(side, "ScoresButton", "Scores", LeaderboardScores.Toggle);
			GameObject djinnhouse = Button(side, "DjinnhouseButton", "Djinnhouse", menu.OpenDjinnhouse).gameObject;
			Add(djinnhouse, "Pastille");
			Set(menu, "buttonDjinnHouse", djinnhouse);

			// The shop shown before a game, the discovery panel, what the menu hides or shows
			Tweener shopPanel = Panel(go, "ShopPanel");
			Set(menu, "shopPanel", shopPanel);
			ShopActions shop = shopPanel.gameObject.AddComponent<ShopActions>();
			// Its OK button sends the chosen boosters to analytics, then launches the game.
			UIButton ok = Button(shopPanel.gameObject, "OkButton", null, shop.SendAnalytics);
			EventDelegate.Add(ok.onClick, menu.LaunchGame);
			// The OK button was made without text, so this label is its only one.
			Set(menu, "okLabel", Label(ok.gameObject, "OkLabel", "Play"));
			Set(shop, "tweener", shopPanel);
			Set(shop, "m_boosterDesc", Label(shopPanel.gameObject, "BoosterDescription"));
			Set(shop, "txtBoosterTokens", Label(shopPanel.gameObject, "BoosterTokens"));
			Set(menu, "shopActions", shop);
			Set(menu, "shopOverlay", Add(go, "ShopOverlay"));
			Set(menu, "discoveryPanel", Panel(go, "DiscoveryPanel"));
			Set(menu, "movie", Add<Movie>(go, "Movie"));
			Set(menu, "clickBlocker", Add(go, "ClickBlocker"));
			Set(menu, "m_transitionPrefab", "SceneTransitionPrefab");
			// These are prefabs, effects and sounds that this scene leaves empty.
			Null(menu, "loaderPanel", "prefabPopupInstallDjinnhouse", "prefabPopupChooseDream", "prefabPopupFinConcours", "EnerdjinnsGoOut", "TokensGoOut",
				"ParticuleGoOut", "ParticuleGoOutSound", "BoosterGoOutSound", "BoosterGoOutEndSound");
			Null(menu.movie, "fader");
			Null(shop, "m_boosterBackground", "m_boosterName", "boosterPopupPrefab", "selectBoosterSound");
			// This runs after the shop's own fields are set and its unused ones cleared.
			AddBoosterShop(shop);
			Null(resources, "AccountCrystalsParticles", "prefabTicketPopup", "backgroundPacks");
			// The object is made as a field of the resources view, then found by the same name and
			// deactivated, so it starts hidden.
			foreach (string name in new string[] { "loaderNativePurchase" })
			{
				Set(resources, name, Add(resources.gameObject, name));
				resources.transform.Find(name).gameObject.SetActive(false);
			}
			Set(resources, "crystalInfosPopupPrefab", "CrystalInfosPopup");

			// The profile is built before the menu stores it and before the avatar button's click
			// is wired to it.
			Profile profile = BuildProfile(go);
			AddServices(go);
			AddSettings(go);
			Set(menu, "profil", profile);
			// On a successful logout the menu first shows the login screen, then the login form
			// runs OnLogoutComplete, in list order.
			Set(menu, "OnSuccessLogout", new List<EventDelegate> { new EventDelegate(menu.ShowLogin), new EventDelegate(login.OnLogoutComplete) });
			EventDelegate.Add(avatarButton.gameObject.AddComponent<UIButton>().onClick, profile.OnClickProfileButton);

			// AddPacks runs after the resource colliders exist, since it finds them by path.
			AddPacks(resources);
			// Transform.Find also reaches inactive children, and the paths are relative to Menu;
			// LoginPanel and ShopPanel are not in the list and stay active.
			foreach (string name in new string[] { "MenuPanel", "ShopOverlay", "DiscoveryPanel", "ClickBlocker", "Profile/ProfilePanel" })
				go.transform.Find(name).gameObject.SetActive(false);
		}

		// The profile: its panel with the account tab, the social tab and the loyalty tab.
		static Profile BuildProfile(GameObject parent)
		{
			// The Profile object is a child of Menu; its main panel and its popup panels are its
			// children.
			Profile profile = Add<Profile>(parent, "Profile");
			GameObject go = profile.gameObject;
			Tweener panel = Panel(go, "ProfilePanel");
			Set(profile, "profilePanel", panel);
			GameObject p = panel.gameObject;
			// The UIButton here is the one AddProfile wires to ChangeAvatar.
			ProfileAvatar avatar = Add(p, "Avatar", typeof(ProfileAvatar), typeof(UIButton), typeof(BoxCollider)).GetComponent<ProfileAvatar>();
			Set(avatar, "prefabAvatar", "Avatars/AvatarPrefab");
			Set(profile, "avatar", avatar);
			Set(profile, "closeButton", Button(p, "CloseButton", "Close", profile.SwitchProfilePanel));
			Set(profile, "disconnectButton", Button(p, "DisconnectButton", "Log out", profile.ShowConfirmLogout));
			Set(profile, "disconnectLabel", Label(p, "DisconnectLabel", "Not you?").gameObject);
			GameObject tickets = Add(p, "DreamTickets");
			Set(profile, "containerDreamTickets", tickets);
			Set(profile, "dreamTickets", Label(tickets, "Label"));
			List<GameObject> tabs = new List<GameObject>(), tabButtons = new List<GameObject>();
			// This makes three tabs and their buttons; the tab is declared inside the loop, so
			// TabButton2's click calls OnClickTab with Tab2, not with the last tab.
			for (int i = 1; i <= 3; i++)
			{
				GameObject tab = Add(p, "Tab" + i);
				tabs.Add(tab);
				tabButtons.Add(Button(p, "TabButton" + i, null, delegate { profile.OnClickTab(tab); }).gameObject);
			}
			// tabs[0] is the account tab, where the inputs below and AddProfile's LoginDays label
			// go.
			Set(profile, "tabObjects", tabs);
			Set(profile, "tabButtons", tabButtons);
			Set(profile, "tabSocial", tabs[1]);
			Set(profile, "tabFidelity", tabs[2]);
			// Each triple gives the object name, the profile's label field and the tab1 field:
			// {"Email", "ProfileEmail", "email"} makes Tab1/Email with a child Label stored as
			// ProfileEmail, and sets tab1.email to the input; Pseudo has no tab1 field.
			foreach (string[] field in new string[][] { new string[] { "Email", "ProfileEmail", "email" }, new string[] { "Pseudo", "ProfileName", null }, new string[] { "Password", "ProfilePassword", "password" } })
			{
				GameObject input = Add(tabs[0], field[0], typeof(UIInput), typeof(BoxCollider));
				Set(profile, field[1], Label(input, "Label"));
				Add<UISprite>(input, "Background");
				if (field[2] != null)
					Set(profile.tab1, field[2], input);
			}
			Set(profile.tab1, "socialDream", Add(tabs[0], "SocialDream"));
			Set(profile.tab1, "versionLabel", Label(tabs[0], "Version"));
			SocialProgressBar bar = Add<SocialProgressBar>(tabs[0], "SocialProgressBar");
			Set(bar, "m_cursor", Add<UIWidget>(bar.gameObject, "Cursor"));
			Set(bar, "m_labelComplete", Label(bar.gameObject, "Complete").gameObject);
			// This reads back through the field, so it must follow the Set above; the complete
			// label starts hidden.
			bar.m_labelComplete.SetActive(false);
			UIProgressBar progress = Add<UIProgressBar>(bar.gameObject, "Bar");
			Set(progress, "foregroundWidget", Add<UIWidget>(progress.gameObject, "Foreground"));
			Set(profile, "socialProgressBar", bar);
			// These are five widgets in the social tab, each stored in the tab2 field of the same
			// name; the lines after this read them back from there.
			foreach (string name in new string[] { "FacebookAccountLink", "FacebookFriendsList", "GodfatherCode", "Godfather", "Godchildren" })
				Set(profile.tab2, name, Add(tabs[1], name, typeof(UIWidget)));
			// These are bare objects; AddProfile gives the two buttons their UIButton.
			foreach (string name in new string[] { "linkedFacebookAccountLabel", "linkFacebookButton", "unlinkFacebookButton" })
				Set(profile.facebookAccountLinkItems, name, Add(profile.tab2.FacebookAccountLink, name));
			Set(profile.godfatherCodeItems, "godfatherCodeLabel", Label(profile.tab2.GodfatherCode, "Label"));
			Set(profile.godfatherCodeItems, "shareGodfatherCodeFacebookButton", Add(profile.tab2.GodfatherCode, "ShareButton"));
			ProfileAvatar godfather = Add<ProfileAvatar>(profile.tab2.Godfather, "Avatar");
			Set(godfather, "prefabAvatar", "Avatars/AvatarPrefab");
			Set(profile.godfatherItems, "avatarPrefab", godfather);
			Set(profile.godchildrenItems, "godchildrenLabel", Label(profile.tab2.Godchildren, "Label"));
			Tweener godfatherPanel = Panel(go, "GodfatherPanel");
			// The code input is not stored in a field here.
			Input(godfatherPanel.gameObject, "Code");
			Set(profile, "godfatherPanel", godfatherPanel);
			Set(profile, "emailBadFormat", Panel(go, "EmailBadFormat"));
			Set(profile, "emailAlreadyExists", Panel(go, "EmailAlreadyExists"));
			Set(profile, "avatarChoosePanel", Panel(go, "AvatarChoosePanel"));
			// txtLoginDays is cleared here and set again by AddProfile below, so AddProfile must
			// stay after this line.
			Null(profile, "carteFidelitePanel", "socialPanel", "socialDreamModel", "txtLoginDays", "tabBackground", "btnCarteFidelite");
			// The four popups start inactive.
			foreach (Tweener hidden in new Tweener[] { godfatherPanel, profile.emailBadFormat, profile.emailAlreadyExists, profile.avatarChoosePanel })
				hidden.gameObject.SetActive(false);
			AddProfile(profile);
			return profile;
		}
	}
}
