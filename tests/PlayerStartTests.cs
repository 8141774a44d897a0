// The start of the game as the player host runs it: the boot scene's version check, the login
// screen, the second start, the main menu. Each test starts the host on a fresh data folder and
// types the commands a player would.
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using UnityEngine;
using Xunit;
using static Typed;

public class PlayerStartTests
{
	/// <summary>
	/// Scene paths are built as one of these prefixes plus a child path; popups sit under their own
	/// cloned root and not under /UI Root, so popup paths always start from Popups.
	/// </summary>
	const string Login = "/UI Root/Menu/LoginPanel/";
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Resources = "/UI Root/Menu/MenuPanel/TopArea/Resources/";

	[Fact]
	public void BootChecksTheVersionAndMovesOnToTheLoginScreen()
	{
		// The first loaded level is checked before any wait, so the host has not yet left the boot
		// scene when the assertion runs.
		Host.Start(NewDataDirectory());
		Assert.Equal("LogoScreen", Application.loadedLevelName);
		// Three seconds cover the version check and the switch to MenuScene; the test that follows
		// uses a longer wait to show the boot really stops there.
		Run("wait 3");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		// Execute("show ...") returns a text dump of the object and its children, so Contains
		// looks for a label's text anywhere in that dump.
		Assert.Contains("Play as a guest", Host.Execute("show " + Login + "Choice"));
	}

	[Fact]
	public void NewerVersionMinShowsTheInstallPopupAndStays()
	{
		// A minimum with more parts than the game's own version counts the missing parts as 0.
		foreach (string versionMin in new[] { "2.0", "1.0.1" })
		{
			// Each version gets its own directory name, so the two passes of the loop do not share
			// any saved state.
			string directory = NewDataDirectory("NewerVersionMin" + versionMin);
			// The seed is written before Host.Start, so the raised minimum is already in place
			// when the boot scene reads it.
			WriteSeed(directory, global => global["private"]["versionMin"] = versionMin);
			Host.Start(directory);
			// Five seconds is longer than the three that reach the menu in the plain boot, so
			// still being on LogoScreen shows the boot stopped rather than ran slowly.
			Run("wait 5");
			Assert.Equal("LogoScreen", Application.loadedLevelName);
			string popup = Host.Execute("show " + Popups + "PopUpPanel");
			Assert.Contains("New version", popup);
			Assert.Contains("Install", popup);
		}
	}

	[Fact]
	public void LoginScreenRegistersLogsInPlaysAsAGuestOrInTraining()
	{
		Host.Start(NewDataDirectory());
		Run("wait 3");
		// A successful registration goes to the menu with the dream popup open, which the next two
		// assertions rely on.
		Register("jane@example.com", "secret");
		Assert.Contains("Choose your dream", Host.Execute("show " + Popups + "CrystalInfosPopup"));
		Assert.Contains("Play", Host.Execute("show /UI Root/Menu/MenuPanel/PlayButton"));
		// The first Escape closes the dream popup and the second asks to log out; clicking
		// ButtonValid confirms it and returns to the login screen.
		Run("key Escape", "wait 1", "key Escape", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
		// Only the password is typed; the login still succeeds, as the crystal label below shows,
		// so the e-mail field is left as the form holds it.
		Run("click " + Login + "Choice/LoginButton", "type " + Login + "Login/Password secret", "click " + Login + "Login/ValidButton", "wait 3");
		Assert.Equal("Label \"0\"", Host.Execute("show " + Resources + "Crystal/Label"));
		// The dream popup shows once a session: the back key now asks to log out.
		Run("key Escape", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
		// Playing as a guest starts with 3 energy, and "nothing active" is the dump for a path
		// with no active object, so the crystal counter is hidden for a guest.
		Run("click " + Login + "Choice/GuestButton", "wait 3");
		Assert.Equal("Label \"3\"", Host.Execute("show " + Resources + "Energy/Label"));
		Assert.StartsWith("nothing active", Host.Execute("show " + Resources + "Crystal"));
		// Same two Escapes and confirmation as after registering, leading back to the login screen
		// for the training choice.
		Run("key Escape", "wait 1", "key Escape", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
		Run("click " + Login + "Choice/TrainingButton", "wait 3");
		Assert.Contains("PlayButton", Host.Execute("show /UI Root/Menu/MenuPanel"));
	}

	[Fact]
	public void LoginScreenRefusesABadEmailAndAWrongPassword()
	{
		Host.Start(NewDataDirectory());
		Run("wait 3");
		// The address has no "@", so registration is refused with a popup instead of reaching the
		// menu.
		Register("jane.example.com", "secret");
		Assert.Contains("This e-mail address is not valid.", Host.Execute("show " + Popups + "PopUpPanel"));
		// The refusal popup has to be closed before the form accepts a second try.
		Run("click " + Popups + "PopUpPanel/Container/ButtonValid", "wait 1");
		Register("jane@example.com", "secret");
		Run("key Escape", "wait 1", "key Escape", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
		// The e-mail is not retyped, so only the wrong password makes the login fail.
		Run("click " + Login + "Choice/LoginButton", "type " + Login + "Login/Password wrong", "click " + Login + "Login/ValidButton", "wait 3");
		Assert.Contains("CANNOT LOG IN", Host.Execute("show " + Popups + "PopUpOopsPanel"));
		// The login form stays open after the failure, ready for another try.
		Assert.Contains("Log in", Host.Execute("show " + Login + "Login"));
	}

	[Fact]
	public void SecondStartResumesTheSessionStraightToTheMenu()
	{
		// The same directory is used for both starts, so the second start reads what the first one
		// saved.
		string directory = NewDataDirectory();
		Host.Start(directory);
		Run("wait 3");
		Register("jane@example.com", "secret");
		Run("quit");
		Host.Start(directory);
		Run("wait 3");
		// The login choice is not active after the restart: the saved session takes the host
		// straight to the menu.
		Assert.StartsWith("nothing active", Host.Execute("show " + Login + "Choice"));
		Assert.Equal("Label \"3\"", Host.Execute("show " + Resources + "Energy/Label"));
	}

	[Fact]
	public void MenuShowsTheServerBalanceAndLogoutReturnsToTheLoginScreen()
	{
		string directory = NewDataDirectory();
		Host.Start(directory);
		Run("wait 3");
		Register("jane@example.com", "secret");
		Run("quit");
		// The player has played two games and won crystals.
		EditState(directory, state =>
		{
			// The state holds a single registered user here, so First() picks that user whatever
			// its key is.
			JsonNode domains = state["users"].AsObject().First().Value["domains"];
			// The counter is stored as the string "2", the form the saved state uses for it.
			domains["private"]["fs"]["gamesPlayedToShowBoosters"] = "2";
			domains["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["balance"] = new JsonObject { ["JC"] = 1200 };
		});
		Host.Start(directory);
		Run("wait 3");
		// The 1200 crystals from the balance edit are shown with a space as the thousands
		// separator.
		Assert.Equal("Label \"1 200\"", Host.Execute("show " + Resources + "Crystal/Label"));
		Assert.Equal("Label \"3\"", Host.Execute("show " + Resources + "Energy/Label"));
		// With the games counter set to 2, the booster counter shows 100.
		Assert.Equal("Label \"100\"", Host.Execute("show " + Resources + "Booster/Label"));
		Assert.Equal("PlayButton\n  Label \"Play\"", Host.Execute("show /UI Root/Menu/MenuPanel/PlayButton"));
		// Logout goes through the avatar button, the profile's DisconnectButton and then a YesNo
		// confirmation.
		Run("click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 1", "click /UI Root/Menu/Profile/ProfilePanel/DisconnectButton", "wait 1");
		Run("click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
		Assert.Contains("GuestButton", Host.Execute("show " + Login + "Choice"));
	}
}
