/*
 * Two result shapes with obscured fields whose ToString output starts with a fixed Clan_ label and
 * then lists each field as name-value pairs.
 */
using TELVOVIO.ClanOfTheCloud;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using UnityEngine;

namespace TELVOVIO.ClanOfTheCloud {
    public class CloudBuilder_ClanObjects {

        public class PingResult
        {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString version;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredString utc;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _httpcode;


            //print values string version (override)
            public override string ToString ()
            {
				// The prefix names the type in the output, giving text such as "Clan_PingResult >>
				// version: V, utc: U, _error: E, _httpcode: H".
				string stringReturn = "Clan_PingResult >> ";
				stringReturn += "version: " + version;
				stringReturn += ", utc: " + utc;
				stringReturn += ", _error: " + _error;
				stringReturn += ", _httpcode: " + _httpcode;
                return stringReturn;
            }
        } // end of public class PingResult

    //-------------------------------------------------------------------------------------------

        public class SetupResult
        {
			/// <summary>
			/// Holds only _error, so the printed string is the label followed by that single value.
			/// </summary>
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _error;


            //print values string version (override)
            public override string ToString ()
            {
				string stringReturn = "Clan_SetupResult >> ";
				stringReturn += "_error: " + _error;
                return stringReturn;
            }
        } // end of public class SetupResult

    //-------------------------------------------------------------------------------------------

    } //end of public class CloudBuilder_ClanObjects

}
