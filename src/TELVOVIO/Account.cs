/*
 * The logged-in player's account as the game keeps it between server calls. AccountManager fills
 * it from the login outline (profile property, balances, key-values and relations of the global and
 * private domains) and updates each field when a call changes it on the server.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace TELVOVIO
{
	namespace Engine
	{
		public class Account
		{
			#region Outline
			public ObscuredString gamerID;
			public ObscuredString registerTime;
			public ObscuredString cotcLang;
			public ObscuredString serverTime;
			public TimeSpan deltaTimeWithServer;
			public ObscuredString linkedFacebookAccount;
			public bool loggedInWithFacebook;
			#endregion Outline

			#region ProfileProperty
			public bool hasProfile;
			public ObscuredString registerBy;
			public ObscuredString email = string.Empty;
			public ObscuredString pseudo;
			public ObscuredString firstName;
			public ObscuredString lastName;
			public ObscuredString birthDate;
			public ObscuredString lang;
			public ObscuredString avatar;
			#endregion ProfileProperty

			#region Relations
			public ObscuredString godfather;
			public ObscuredString[] godchildren;
			public ObscuredString godfatherCode;
			public ClanOfTheCloud.CloudBuilder_Models.ProfileProperty godfatherProfileProperty;
			#endregion Relations

			#region Balance
			public ObscuredInt dorrolixCrystals;
			public ObscuredInt boosterTokens;
			public ObscuredInt enerdjinns;
			public ObscuredInt enerdjinnsBonus;
			#endregion Balance

			#region KeyValues
			public ObscuredInt chosenDream;
			public ObscuredString firstChosenDream;
			public ObscuredString lastContestKnown;
			public ObscuredString carteFidelite;
			public ObscuredInt compteurCarteFidelite;
			public ObscuredString lastEnerdjinnsUpdate;
			public ObscuredString lastWheelPlayed;
			public ObscuredString tutorialDone;
			public ObscuredInt gamesPlayedToShowBoosters;
			public ObscuredInt gameXP;
			public ClanOfTheCloud.CloudBuilder_Objects.PlayerCrystalMultiplierJson playerCrystalMultiplier;
			#endregion KeyValues

			#region Leaderboard
			public ObscuredLong bestScore;
			#endregion Leaderboard
		}
	}
}
