// Settings, options, tutorial, web links, back key, scene buttons and language, as a guest
// player reaches them from the menu through the player host.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Player;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;
using static Typed;

public class SettingsTests
{
	/// <summary>
	/// The prefixes build on each other: the settings container sits inside the popup root, and the
	/// options sit inside the settings container.
	/// </summary>
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Settings = Popups + "PopUpPanel/Container/";
	const string Options = Settings + "OptionMenu(Clone)/Options/";
	const string Tutorial = Popups + "TutorialScreenActionsPortraitPrefab/Popup/";

	// What the game prints while the commands run (the URLs, the movie).
	static string Run(params string[] commands)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try
		{
			foreach (string command in commands)
				printed.WriteLine(Host.Execute(command));
		}
		finally
		{
			// The original writer is put back even if a command throws.
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	// A guest in the menu, the dream popup closed, the settings open.
	static void OpenSettings(string directory)
	{
		Host.Start(directory);
		// A guest login, then Escape closes the dream popup that covers the menu, then the
		// settings button.
		Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 3", "key Escape", "wait 1",
			"click /UI Root/Menu/MenuPanel/SideButtons/SettingsButton", "wait 2");
	}

	[Fact]
	public void SettingsTogglesChangeTheSoundsAndAreKeptAfterANewStart()
	{
		// The same folder is reused for the second start, so the saved settings carry over to it.
		string directory = NewDataDirectory();
		OpenSettings(directory);
		// Both toggles are clicked: the music flag turns false and the audio source is muted.
		Run("click " + Settings + "MainMenu(Clone)/Grid/OptionsButton", "wait 2", "click " + Options + "Music", "click " + Options + "SoundEffects");
		Assert.False(GlobalGameSettingsManager.Instance.m_enableMusic);
		Assert.True(AudioSourceManager.Instance.mute);
		// The first ButtonValid closes the options and the second closes the settings.
		Run("click " + Settings + "ButtonValid", "wait 2", "click " + Settings + "ButtonValid", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Settings));
		Run("quit");
		OpenSettings(directory);
		Assert.True(AudioSourceManager.Instance.mute);
		Run("click " + Settings + "MainMenu(Clone)/Grid/OptionsButton", "wait 2");
		// Music stays off after the restart, while BoosterDescription, which was never touched, is
		// still on.
		Assert.Equal("Music (off)\n  Label \"Music\"", Host.Execute("show " + Options + "Music"));
		Assert.Equal("BoosterDescription (on)\n  Label \"Booster descriptions\"", Host.Execute("show " + Options + "BoosterDescription"));
	}

	[Fact]
	public void OptionsFromTheMenuParametersAreSavedInPlayerPrefs()
	{
		OpenSettings(NewDataDirectory());
		Run("click " + Settings + "MainMenu(Clone)/Grid/OptionsButton", "wait 2");
		Assert.Equal("Option(Clone) (off)\n  Label \"Notifications\"", Host.Execute("show " + Options + "Option(Clone)"));
		Run("click " + Options + "Option(Clone)");
		// Turning the option on stores "1"; turning it off removes the key rather than storing
		// another value.
		Assert.Equal("1", PlayerPrefs.GetString("OptionNotifications"));
		Run("click " + Options + "Option(Clone)");
		Assert.False(PlayerPrefs.HasKey("OptionNotifications"));
	}

	[Fact]
	public void TutorialPagesMoveWithTheDotsAndClosingReturnsToTheSettings()
	{
		OpenSettings(NewDataDirectory());
		Run("click " + Settings + "MainMenu(Clone)/Grid/TutorialButton", "wait 2");
		Assert.Contains("Text \"Find the items named at the top", Host.Execute("show " + Tutorial + "Pages/Page 0"));
		// Three dots with the first one on, and the validate button is hidden until the last page.
		Assert.Equal("Pagination\n  Point(Clone)[1] [point_on]\n  Point(Clone)[2] [point_off]\n  Point(Clone)[3] [point_off]", Host.Execute("show " + Tutorial + "Pagination"));
		Assert.StartsWith("nothing active", Host.Execute("show " + Tutorial + "ValidateButton"));
		// The dots jump straight to a page, forwards or backwards.
		Run("click " + Tutorial + "Pagination/Point(Clone)[3]", "wait 1");
		Assert.Equal("Pagination\n  Point(Clone)[1] [point_off]\n  Point(Clone)[2] [point_off]\n  Point(Clone)[3] [point_on]", Host.Execute("show " + Tutorial + "Pagination"));
		Run("click " + Tutorial + "Pagination/Point(Clone)[2]", "wait 1");
		Assert.Equal("Pagination\n  Point(Clone)[1] [point_off]\n  Point(Clone)[2] [point_on]\n  Point(Clone)[3] [point_off]", Host.Execute("show " + Tutorial + "Pagination"));
		// On the last page the validate button appears, and validating returns to the settings,
		// where Help then opens.
		Run("click " + Tutorial + "Pagination/Point(Clone)[3]", "wait 1", "click " + Tutorial + "ValidateButton", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Tutorial));
		Run("click " + Settings + "MainMenu(Clone)/Grid/HelpButton", "wait 2");
		Assert.Contains("A wrong tap breaks your combo.", Host.Execute("show " + Settings + "ShortHelp(Clone)"));
	}

	[Fact]
	public void WebLinksOpenTheServerUrlsAfterTheYesNoBox()
	{
		OpenSettings(NewDataDirectory());
		Assert.Contains("OpenURL: https://www.example.com/terms", Run("click " + Settings + "MainMenu(Clone)/Grid/TermsButton", "wait 2"));
		Assert.Contains("OpenURL: https://www.example.com/privacy", Run("click " + Settings + "MainMenu(Clone)/Grid/PrivacyButton", "wait 2"));
		// The backend link opens nothing at first and asks in a yes/no box; the URL is opened only
		// after ButtonValid.
		Assert.DoesNotContain("OpenURL", Run("click " + Settings + "MainMenu(Clone)/Grid/ClanOfTheCloudButton", "wait 2"));
		Assert.Contains("online services website", Host.Execute("show " + Popups + "YesNoPopUpPanel"));
		Assert.Contains("OpenURL: https://www.example.com/backend", Run("click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2"));
	}

	[Fact]
	public void BackKeyClosesTheNewestPanelOneAtATime()
	{
		OpenSettings(NewDataDirectory());
		// Escape closes only the newest panel, the options, and leaves the main settings menu
		// open.
		Run("click " + Settings + "MainMenu(Clone)/Grid/OptionsButton", "wait 2", "key Escape", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Settings + "OptionMenu(Clone)"));
		Assert.Contains("OptionsButton", Host.Execute("show " + Settings + "MainMenu(Clone)"));
		Run("key Escape", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Settings));
		Assert.Contains("PlayButton", Host.Execute("show /UI Root/Menu/MenuPanel"));
		// The shop, then the leaderboard over it: the leaderboard closes first.
		Run("call MenuActions.ShowShop", "wait 2", "click /UI Root/Menu/MenuPanel/SideButtons/LeaderboardButton", "wait 2", "key Escape", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Popups + "GameLeaderboardPanel"));
		Assert.Contains("Boosters", Host.Execute("show /UI Root/Menu/ShopPanel"));
		Run("key Escape", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show /UI Root/Menu/ShopPanel"));
	}

	[Fact]
	public void TheTutorialOfAFirstGameIsNotShownAgainAfterTheRound()
	{
		Host.Start(NewDataDirectory());
		Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 5", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 8");
		Assert.Contains("How to play", Host.Execute("show " + Tutorial));
		// A full first round: validate the tutorial, wait 100 seconds, confirm the multiplier,
		// leave through the replay button, and press play again.
		Run(TutorialLastPage, "wait 1", "click " + Tutorial + "ValidateButton", "wait 100", "click " + Popups + "PopupMultiplier/OkButton", "wait 4",
			"click " + Popups + "ScoreScreenPrefab/End/ReplayButtonIOS", "wait 4", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 8");
		Assert.Equal("gameScene", Application.loadedLevelName);
		// The second game starts without the tutorial.
		Assert.StartsWith("nothing active", Host.Execute("show " + Popups + "TutorialScreenActionsPortraitPrefab"));
	}

	[Fact]
	public void SceneButtonsLoadTheirSceneAndTheMoviePlaysOnce()
	{
		// The flag is reset first, so a movie already viewed in an earlier test of the same run
		// cannot hide it here.
		Movie.alreadyViewed = false;
		Host.Start(NewDataDirectory());
		string printed = Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 3", "key Escape", "wait 1", "call MenuActions.ShowMenu", "wait 1");
		// Splitting on the name gives one more part than there are occurrences, so the movie
		// printed exactly once despite the extra ShowMenu call.
		Assert.Equal(1, printed.Split("movie: Intro.mp4").Length - 1);
		Run("click /SceneButtons/ReplayButton", "wait 1");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Run("click /SceneButtons/StartMenuButton", "wait 1");
		Assert.Equal("gameScene", Application.loadedLevelName);
	}

	[Fact]
	public void TextsComeFromTheCsvInTheLanguagePickedAndTheContestTextsFromTheServer()
	{
		OpenSettings(NewDataDirectory());
		Assert.Equal("English", Localization.language);
		Assert.Equal("OptionsButton\n  Label \"Options\"", Host.Execute("show " + Settings + "MainMenu(Clone)/Grid/OptionsButton"));
		// The option label comes from the CSV in English, while the contest title is read from the
		// server's remote texts.
		Assert.Equal("Contest of the month", LocalizationManager.Instance.GetRemoteLocalization("Contest2Title"));
	}
}
