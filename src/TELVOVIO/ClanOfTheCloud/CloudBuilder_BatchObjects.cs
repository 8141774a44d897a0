/*
 * Response shapes whose fields hold values in anti-cheat obscured types, each with a ToString that
 * lists them as name-value pairs. Several carry _error and _httpcode next to their payload.
 * EndGameMultiplierJson is the only one with behaviour beyond printing: assigning servertime also
 * records how far that time is from the local UTC clock, kept in deltaTimeWithServer. Two classes
 * build on types from CloudBuilder_Objects, one by inheritance and one by holding a properties
 * object.
 */
using TELVOVIO.ClanOfTheCloud;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System;
using UnityEngine;


namespace TELVOVIO.ClanOfTheCloud {
    /// <summary>
    /// Only an enclosing scope for the nested result classes; it has no members itself.
    /// </summary>
    public class CloudBuilder_BatchObjects {

        public class ContestChangeRewardJson
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt previousJC;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rewardJC;
			/// <summary>
			/// _error and _httpcode sit beside the payload fields and are printed last; nothing in
			/// this class reads or checks them.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "previousJC: " + previousJC;
				stringReturn += ", rewardJC: " + rewardJC;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class ContestChangeRewardJson

    //-------------------------------------------------------------------------------------------

        public class CustomDataOutlineJson : CloudBuilder_Objects.DomainJson
        {


            //print values string version (override)
            public override string ToString ()
            {
                // All printed members are inherited from DomainJson; each doubled brace in the
                // interpolated string yields one literal brace, so a balance printing as X gives
                // ", Balance {X}".
                string stringReturn = "domain: " + domain;
                stringReturn += $", Balance {{{balance}}}";
                stringReturn += $", KeyValueRead {{{fs}}}";
                stringReturn += $", Relations {{{relations}}}";
                stringReturn += $", LeaderBoard {{{lb}}}";
                stringReturn += $", Properties {{{properties}}}";
                return stringReturn;
            }
        } // end of public class CustomDataOutlineJson

    //-------------------------------------------------------------------------------------------

        public class CustomDataProfileJson
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString gamer_id;
            /// <summary>
            /// Printed through the same brace pattern, giving text such as "gamer_id: G, Properties
            /// {P}".
            /// </summary>
            public CloudBuilder_Objects.PropertiesJson properties;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "gamer_id: " + gamer_id;
                stringReturn += $", Properties {{{properties}}}";
                return stringReturn;
            }
        } // end of public class CustomDataProfileJson

    //-------------------------------------------------------------------------------------------

        public class EndGameJson
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt crystalsWon;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "crystalsWon: " + crystalsWon;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class EndGameJson

    //-------------------------------------------------------------------------------------------

        public class EndGameMultiplierJson
        {
			/// <summary>
			/// Initial values give every count a zero and every text field an empty string, so
			/// ToString has something to print even when a field is never set.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt crystalsWonBase = 0;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt crystalsWonWithMultiplier = 0;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt crystalsWonTotal = 0;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat multiplier = 0f;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString endBonusMultiplierTime = string.Empty;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt boosterDoubleCrystals = 0;
			/// <summary>
			/// Backing store for servertime; its initializer bypasses the setter, so
			/// deltaTimeWithServer stays at TimeSpan.Zero until servertime is assigned.
			/// </summary>
			private CodeStage.AntiCheat.ObscuredTypes.ObscuredString _servertime = string.Empty;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat[] multipliers;
            public CloudBuilder_Objects.PlayerCrystalMultiplierJson playerCrystalMultiplier = new CloudBuilder_Objects.PlayerCrystalMultiplierJson();
			

			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString servertime {
				get {
					return _servertime;
				}
				set
				{
					// The offset is taken once, at assignment, as parsed server time minus the
					// local UTC now; a server time five seconds ahead gives +00:00:05, one behind
					// gives a negative span. It is computed before the value is stored, so if
					// parsing throws neither field changes.
					deltaTimeWithServer = CloudBuilderManager.IsoStringToDateTime(value) - DateTime.UtcNow;
					_servertime = value;
				}
			}

			/// <summary>
			/// Public and writable, so a direct assignment here replaces the value computed by the
			/// servertime setter.
			/// </summary>
			public TimeSpan deltaTimeWithServer;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "crystalsWonBase: " + crystalsWonBase;
				stringReturn += ", crystalsWonWithMultiplier: " + crystalsWonWithMultiplier;
				stringReturn += ", crystalsWonTotal: " + crystalsWonTotal;
				stringReturn += ", multiplier: " + multiplier;
				stringReturn += ", boosterDoubleCrystals: " + boosterDoubleCrystals;
				// playerCrystalMultiplier starts as a new object, so it prints through its own
				// ToString inside braces even when nothing was assigned to it.
				stringReturn += $", playerCrystalMultiplier: {{{playerCrystalMultiplier}}}";
				stringReturn += ", servertime: " + servertime;
				stringReturn += ", deltaTimeWithServer: " + deltaTimeWithServer;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class EndGameMultiplierJson

    } //end of public class CloudBuilder_BatchObjects

}
