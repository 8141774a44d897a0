/*
 * Result shapes whose ToString output starts with a fixed Game_ label. Two extend BestScoreJson
 * and print the inherited LB and customData before their own _error and _httpcode; the other two
 * are flat sets of obscured fields. The two score results share identical printing logic,
 * differing only in the label.
 */
using TELVOVIO.ClanOfTheCloud;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace TELVOVIO.ClanOfTheCloud {
    public class CloudBuilder_GameObjects {

        public class BestHighScoreResult : CloudBuilder_Objects.BestScoreJson
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "Game_BestHighScoreResult >> ";
                int i;
                // LB prints under the label GameMode, wrapped in literal braces produced by the
                // doubled braces.
                stringReturn += $"GameMode {{{LB}}}";
                // A null customData is skipped and an empty array adds nothing; with two entries
                // the loop appends ", CustomData[0] {A}, CustomData[1] {B}" using each element's
                // own ToString.
                if (customData != null) {
                    for (i = 0; i < customData.Length; i++) {
                        stringReturn += $", CustomData[{i}] {{{customData[i]}}}";
                    }
                }
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class BestHighScoreResult

    //-------------------------------------------------------------------------------------------

        public class CenteredScoreResult : CloudBuilder_Objects.BestScoreJson
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "Game_CenteredScoreResult >> ";
                int i;
                // Same layout as BestHighScoreResult with only the leading label changed, so an
                // edit to one of these methods usually belongs in the other as well.
                stringReturn += $"GameMode {{{LB}}}";
                if (customData != null) {
                    for (i = 0; i < customData.Length; i++) {
                        stringReturn += $", CustomData[{i}] {{{customData[i]}}}";
                    }
                }
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class CenteredScoreResult

    //-------------------------------------------------------------------------------------------

        public class KeyValueReadResult
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString value;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "Game_KeyValueReadResult >> ";
				// The field named value is printed under the label result, so the text and the
				// field name differ.
				stringReturn += "result: " + value;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class KeyValueReadResult

    //-------------------------------------------------------------------------------------------

        public class ScoreResult
        {
			/// <summary>
			/// done is an obscured integer, so it prints as a number rather than as true or false.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt done;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString msg;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rank;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				// Output runs done, msg, rank, then _error and _httpcode, giving text such as
				// "Game_ScoreResult >> done: 1, msg: M, rank: 5, _error: 0, _httpcode: 0".
				string stringReturn = "Game_ScoreResult >> ";
				stringReturn += "done: " + done;
				stringReturn += ", msg: " + msg;
				stringReturn += ", rank: " + rank;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class ScoreResult

    //-------------------------------------------------------------------------------------------

    } //end of public class CloudBuilder_GameObjects

}
