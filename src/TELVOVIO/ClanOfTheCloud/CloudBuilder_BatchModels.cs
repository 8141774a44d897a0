/*
 * Defines parameter sets as nested model classes, each holding named values in anti-cheat obscured
 * fields and able to turn them into a Dictionary<string, object> keyed by the field names. A
 * caller either fills an instance and calls its ToDictionary, which unwraps every obscured value
 * into a plain string, int or bool, or skips the instance and calls the static ToDictionary with
 * plain arguments, which yields the same keys. Dictionary-typed fields pass through both paths as
 * the same object. ToString renders the fields as comma-separated name-value pairs. No class
 * shares state with another.
 */
using TELVOVIO.ClanOfTheCloud;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO.ClanOfTheCloud {
    /// <summary>
    /// Serves only as an enclosing scope: it declares no fields or methods of its own, and every
    /// model below is a public nested class reached as CloudBuilder_BatchModels.Name.
    /// </summary>
    public class CloudBuilder_BatchModels {

        /// <summary>
        /// Seven string values, all obscured; both ToDictionary forms emit exactly these seven
        /// keys, and adding a field means adding it to ToString and to both ToDictionary methods by
        /// hand, since nothing here enumerates fields automatically.
        /// </summary>
        public class ContestChangeReward
        {
            //required json fields
            public ObscuredString previousContestName;
            public ObscuredString currentContestName;
            public ObscuredString globalDataDomain;
            public ObscuredString lastKeyDomain;
            public ObscuredString lastKeyName;
            public ObscuredString rewardKeyDomain;
            public ObscuredString rewardKeyName;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestChangeReward ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                // Concatenation turns each obscured field into its plain text, joined in
                // declaration order with ", " between pairs; for example previousContestName "A"
                // and currentContestName "B" start the result as "previousContestName: A,
                // currentContestName: B".
                string stringReturn = 
                    "previousContestName: " + previousContestName;
                stringReturn += 
                    ", currentContestName: " + currentContestName;
                stringReturn += 
                    ", globalDataDomain: " + globalDataDomain;
                stringReturn += 
                    ", lastKeyDomain: " + lastKeyDomain;
                stringReturn += 
                    ", lastKeyName: " + lastKeyName;
                stringReturn += 
                    ", rewardKeyDomain: " + rewardKeyDomain;
                stringReturn += 
                    ", rewardKeyName: " + rewardKeyName;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                // Builds a fresh dictionary on every call, so the caller may change the returned
                // one without touching this instance. ToString is invoked on each field to store
                // an ordinary string rather than the obscured wrapper, which means all seven
                // fields must be assigned before this runs.
                var hashtable = new Dictionary<string, object>();

                hashtable ["previousContestName"] = previousContestName.ToString();
                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["globalDataDomain"] = globalDataDomain.ToString();
                hashtable ["lastKeyDomain"] = lastKeyDomain.ToString();
                hashtable ["lastKeyName"] = lastKeyName.ToString();
                hashtable ["rewardKeyDomain"] = rewardKeyDomain.ToString();
                hashtable ["rewardKeyName"] = rewardKeyName.ToString();
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _previousContestName,
                string _currentContestName,
                string _globalDataDomain,
                string _lastKeyDomain,
                string _lastKeyName,
                string _rewardKeyDomain,
                string _rewardKeyName
            )
            {
                // Produces the same seven keys as the instance method straight from plain
                // arguments, so no instance or obscured value is created. A null argument is
                // stored as a null value under its key rather than left out, so the key set is
                // always the same seven names.
                var hashtable = new Dictionary<string, object>();

                // Keys are written as literals and must match the instance version letter for
                // letter, or the two paths would yield dictionaries that read differently;
                // ToDictionary("A", "B", ...) starts with previousContestName = "A",
                // currentContestName = "B".
                hashtable ["previousContestName"] = _previousContestName;
                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["globalDataDomain"] = _globalDataDomain;
                hashtable ["lastKeyDomain"] = _lastKeyDomain;
                hashtable ["lastKeyName"] = _lastKeyName;
                hashtable ["rewardKeyDomain"] = _rewardKeyDomain;
                hashtable ["rewardKeyName"] = _rewardKeyName;
                return hashtable;
            }
        } // end of public class ContestChangeReward

    //-------------------------------------------------------------------------------------------

        public class ContestLogin
        {
            //required json fields
            public ObscuredString currentContestName;
            /// <summary>
            /// Only two values, the current contest name and the global data domain; conversion
            /// follows the same rules as ContestChangeReward, with every field unwrapped to a plain
            /// string.
            /// </summary>
            public ObscuredString globalDataDomain;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestLogin ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                // With currentContestName "C1" and globalDataDomain "D", this returns
                // "currentContestName: C1, globalDataDomain: D".
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", globalDataDomain: " + globalDataDomain;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                var hashtable = new Dictionary<string, object>();

                // Both fields are dereferenced here, so both must be assigned before the call.
                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["globalDataDomain"] = globalDataDomain.ToString();
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _globalDataDomain
            )
            {
                // Gives the same two-key dictionary as the instance method without creating an
                // instance; null arguments stay as null values under their keys.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["globalDataDomain"] = _globalDataDomain;
                return hashtable;
            }
        } // end of public class ContestLogin

    //-------------------------------------------------------------------------------------------

        public class ContestOutline
        {
            //required json fields
            public ObscuredString currentContestName;
            /// <summary>
            /// Same two fields and the same keys as ContestLogin, so for equal input the two
            /// classes yield identical dictionaries and strings; only the type chosen by the caller
            /// tells them apart.
            /// </summary>
            public ObscuredString globalDataDomain;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestOutline ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", globalDataDomain: " + globalDataDomain;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                var hashtable = new Dictionary<string, object>();

                // Each obscured field is turned into a plain string so the dictionary carries no
                // obscured wrappers.
                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["globalDataDomain"] = globalDataDomain.ToString();
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _globalDataDomain
            )
            {
                var hashtable = new Dictionary<string, object>();

                // Key literals here must stay equal to those in the instance ToDictionary above.
                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["globalDataDomain"] = _globalDataDomain;
                return hashtable;
            }
        } // end of public class ContestOutline

    //-------------------------------------------------------------------------------------------

        public class ContestTransaction
        {
            //required json fields
            public ObscuredString currentContestName;
            public ObscuredString globalTransactionDomain;
            /// <summary>
            /// Unlike the string fields, the two field maps are plain dictionaries with no
            /// obscuring, and they are handed on by reference rather than copied.
            /// </summary>
            public Dictionary<string, object> globalTransactionFields;
            public ObscuredString globalTransactionDescription;
            public Dictionary<string, object> privateTransactionFields;
            public ObscuredString privateTransactionDescription;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestTransaction ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", globalTransactionDomain: " + globalTransactionDomain;
                // A Dictionary has no ToString override, so this prints its type name rather than
                // its entries; the same holds for privateTransactionFields below.
                stringReturn += 
                    ", globalTransactionFields: " + globalTransactionFields;
                stringReturn += 
                    ", globalTransactionDescription: " + globalTransactionDescription;
                stringReturn += 
                    ", privateTransactionFields: " + privateTransactionFields;
                stringReturn += 
                    ", privateTransactionDescription: " + privateTransactionDescription;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                // Strings are unwrapped into plain values, but the two dictionaries go in as the
                // same objects, so later changes to globalTransactionFields or
                // privateTransactionFields show up in the returned dictionary too. A null
                // dictionary field is stored as a null value under its key.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["globalTransactionDomain"] = globalTransactionDomain.ToString();
                hashtable ["globalTransactionFields"] = globalTransactionFields;
                hashtable ["globalTransactionDescription"] = globalTransactionDescription.ToString();
                hashtable ["privateTransactionFields"] = privateTransactionFields;
                hashtable ["privateTransactionDescription"] = privateTransactionDescription.ToString();
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _globalTransactionDomain,
                Dictionary<string, object> _globalTransactionFields,
                string _globalTransactionDescription,
                Dictionary<string, object> _privateTransactionFields,
                string _privateTransactionDescription
            )
            {
                // Parameters come in field order, and four of them are strings, so swapping two
                // string arguments compiles without complaint and only the stored keys reveal it;
                // dictionaries are stored by reference as in the instance version.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["globalTransactionDomain"] = _globalTransactionDomain;
                hashtable ["globalTransactionFields"] = _globalTransactionFields;
                hashtable ["globalTransactionDescription"] = _globalTransactionDescription;
                hashtable ["privateTransactionFields"] = _privateTransactionFields;
                hashtable ["privateTransactionDescription"] = _privateTransactionDescription;
                return hashtable;
            }
        } // end of public class ContestTransaction

    //-------------------------------------------------------------------------------------------

        public class ContestTransactionSocial
        {
            //required json fields
            public ObscuredString currentContestName;
            public ObscuredString globalTransactionDomain;
            public Dictionary<string, object> globalTransactionFields;
            public ObscuredString globalTransactionDescription;
            public Dictionary<string, object> privateTransactionFields;
            public ObscuredString privateTransactionDescription;
            /// <summary>
            /// Adds socialKeyDomain and socialKeyName to the six fields of ContestTransaction; the
            /// class does not inherit from it, so a change to a shared field has to be repeated in
            /// both classes to keep their keys in step.
            /// </summary>
            public ObscuredString socialKeyDomain;
            public ObscuredString socialKeyName;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestTransactionSocial ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", globalTransactionDomain: " + globalTransactionDomain;
                stringReturn += 
                    ", globalTransactionFields: " + globalTransactionFields;
                stringReturn += 
                    ", globalTransactionDescription: " + globalTransactionDescription;
                stringReturn += 
                    ", privateTransactionFields: " + privateTransactionFields;
                stringReturn += 
                    ", privateTransactionDescription: " + privateTransactionDescription;
                stringReturn += 
                    ", socialKeyDomain: " + socialKeyDomain;
                stringReturn += 
                    ", socialKeyName: " + socialKeyName;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                // Eight entries: six strings unwrapped from obscured fields and two dictionaries
                // stored by reference, so the caller's maps and the result share entries.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["globalTransactionDomain"] = globalTransactionDomain.ToString();
                hashtable ["globalTransactionFields"] = globalTransactionFields;
                hashtable ["globalTransactionDescription"] = globalTransactionDescription.ToString();
                hashtable ["privateTransactionFields"] = privateTransactionFields;
                hashtable ["privateTransactionDescription"] = privateTransactionDescription.ToString();
                hashtable ["socialKeyDomain"] = socialKeyDomain.ToString();
                hashtable ["socialKeyName"] = socialKeyName.ToString();
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _globalTransactionDomain,
                Dictionary<string, object> _globalTransactionFields,
                string _globalTransactionDescription,
                Dictionary<string, object> _privateTransactionFields,
                string _privateTransactionDescription,
                string _socialKeyDomain,
                string _socialKeyName
            )
            {
                // Argument order mirrors field order, ending with the social key domain and name;
                // every string position accepts any string, so order mistakes are not caught at
                // compile time.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["globalTransactionDomain"] = _globalTransactionDomain;
                hashtable ["globalTransactionFields"] = _globalTransactionFields;
                hashtable ["globalTransactionDescription"] = _globalTransactionDescription;
                hashtable ["privateTransactionFields"] = _privateTransactionFields;
                hashtable ["privateTransactionDescription"] = _privateTransactionDescription;
                hashtable ["socialKeyDomain"] = _socialKeyDomain;
                hashtable ["socialKeyName"] = _socialKeyName;
                return hashtable;
            }
        } // end of public class ContestTransactionSocial

    //-------------------------------------------------------------------------------------------

        public class ContestUserDream
        {
            //required json fields
            public ObscuredString dreamsKeyDomain;
            public ObscuredString dreamsKeyName;
            /// <summary>
            /// An obscured integer, the only non-string value in this class; it becomes a plain int
            /// when converted.
            /// </summary>
            public ObscuredInt userChosenDream;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public ContestUserDream ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "dreamsKeyDomain: " + dreamsKeyDomain;
                stringReturn += 
                    ", dreamsKeyName: " + dreamsKeyName;
                // The obscured integer prints as its number, so a value of 3 ends the text with ",
                // userChosenDream: 3".
                stringReturn += 
                    ", userChosenDream: " + userChosenDream;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                var hashtable = new Dictionary<string, object>();

                hashtable ["dreamsKeyDomain"] = dreamsKeyDomain.ToString();
                hashtable ["dreamsKeyName"] = dreamsKeyName.ToString();
                // The explicit int cast unwraps the obscured value, so the dictionary holds a
                // boxed plain int; storing the field itself would box the obscured wrapper
                // instead. With userChosenDream set to 3, the entry is the int 3.
                hashtable ["userChosenDream"] = (int)userChosenDream;
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _dreamsKeyDomain,
                string _dreamsKeyName,
                int _userChosenDream
            )
            {
                var hashtable = new Dictionary<string, object>();

                hashtable ["dreamsKeyDomain"] = _dreamsKeyDomain;
                hashtable ["dreamsKeyName"] = _dreamsKeyName;
                // The plain int argument is boxed as-is, giving the same entry type as the
                // instance version.
                hashtable ["userChosenDream"] = _userChosenDream;
                return hashtable;
            }
        } // end of public class ContestUserDream

    //-------------------------------------------------------------------------------------------

        public class EndGame
        {
            //required json fields
            public ObscuredString currentContestName;
            public ObscuredString gamesKeyDomain;
            public ObscuredString gamesKeyName;
            public ObscuredString gameName;
            public ObscuredString transactionDomain;
            /// <summary>
            /// Here transactionFields is a string, not a dictionary as in ContestTransaction, so
            /// both ToDictionary forms store text under this key.
            /// </summary>
            public ObscuredString transactionFields;
            public ObscuredString transactionDescription;
            public ObscuredString scoreLeaderboard;
            public ObscuredString scoreSort;
            public ObscuredInt score;
            public ObscuredString scoreInfo;
            /// <summary>
            /// Obscured bool; along with the obscured int score it is one of only two non-string
            /// values among the twelve fields.
            /// </summary>
            public ObscuredBool scoreForce;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public EndGame ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", gamesKeyDomain: " + gamesKeyDomain;
                stringReturn += 
                    ", gamesKeyName: " + gamesKeyName;
                stringReturn += 
                    ", gameName: " + gameName;
                stringReturn += 
                    ", transactionDomain: " + transactionDomain;
                stringReturn += 
                    ", transactionFields: " + transactionFields;
                stringReturn += 
                    ", transactionDescription: " + transactionDescription;
                stringReturn += 
                    ", scoreLeaderboard: " + scoreLeaderboard;
                stringReturn += 
                    ", scoreSort: " + scoreSort;
                stringReturn += 
                    ", score: " + score;
                stringReturn += 
                    ", scoreInfo: " + scoreInfo;
                // The obscured bool prints through its text form, so the result ends with ",
                // scoreForce: True" or ", scoreForce: False".
                stringReturn += 
                    ", scoreForce: " + scoreForce;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                // Twelve entries: ten strings from ToString on each obscured field, with score
                // cast to int and scoreForce cast to bool so the dictionary holds plain boxed
                // values. Every string field is dereferenced, so all must be assigned before
                // calling.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["gamesKeyDomain"] = gamesKeyDomain.ToString();
                hashtable ["gamesKeyName"] = gamesKeyName.ToString();
                hashtable ["gameName"] = gameName.ToString();
                hashtable ["transactionDomain"] = transactionDomain.ToString();
                hashtable ["transactionFields"] = transactionFields.ToString();
                hashtable ["transactionDescription"] = transactionDescription.ToString();
                hashtable ["scoreLeaderboard"] = scoreLeaderboard.ToString();
                hashtable ["scoreSort"] = scoreSort.ToString();
                hashtable ["score"] = (int)score;
                hashtable ["scoreInfo"] = scoreInfo.ToString();
                hashtable ["scoreForce"] = (bool)scoreForce;
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _gamesKeyDomain,
                string _gamesKeyName,
                string _gameName,
                string _transactionDomain,
                string _transactionFields,
                string _transactionDescription,
                string _scoreLeaderboard,
                string _scoreSort,
                int _score,
                string _scoreInfo,
                bool _scoreForce
            )
            {
                // Twelve positional parameters in field order; ten are strings, so the compiler
                // cannot catch two of them swapped. score and scoreForce are boxed as plain int
                // and bool, matching the instance version's entry types.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["gamesKeyDomain"] = _gamesKeyDomain;
                hashtable ["gamesKeyName"] = _gamesKeyName;
                hashtable ["gameName"] = _gameName;
                hashtable ["transactionDomain"] = _transactionDomain;
                hashtable ["transactionFields"] = _transactionFields;
                hashtable ["transactionDescription"] = _transactionDescription;
                hashtable ["scoreLeaderboard"] = _scoreLeaderboard;
                hashtable ["scoreSort"] = _scoreSort;
                hashtable ["score"] = _score;
                hashtable ["scoreInfo"] = _scoreInfo;
                hashtable ["scoreForce"] = _scoreForce;
                return hashtable;
            }
        } // end of public class EndGame

    //-------------------------------------------------------------------------------------------

        public class SetGodfatherOverrideReward
        {
            //required json fields
            public ObscuredString currentContestName;
            public ObscuredString rewardsKeyDomain;
            public ObscuredString rewardsKeyName;
            public ObscuredString transactionDomain;
            /// <summary>
            /// Unlike the other classes, the description here is a dictionary rather than a string,
            /// so it is neither obscured nor unwrapped.
            /// </summary>
            public Dictionary<string,object> transactionDescription;

            //contructor
            //reminder: it is reccomended to use the ToDictionary static function instead.

            public SetGodfatherOverrideReward ()
            {

            }


            //print values string version (override)
            public override string ToString ()
            {
                string stringReturn = 
                    "currentContestName: " + currentContestName;
                stringReturn += 
                    ", rewardsKeyDomain: " + rewardsKeyDomain;
                stringReturn += 
                    ", rewardsKeyName: " + rewardsKeyName;
                stringReturn += 
                    ", transactionDomain: " + transactionDomain;
                // Prints the dictionary's type name, not its entries.
                stringReturn += 
                    ", transactionDescription: " + transactionDescription;
                return stringReturn;
            }

            //print Hashtable version 
            public Dictionary<string, object> ToDictionary ()
            {
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = currentContestName.ToString();
                hashtable ["rewardsKeyDomain"] = rewardsKeyDomain.ToString();
                hashtable ["rewardsKeyName"] = rewardsKeyName.ToString();
                hashtable ["transactionDomain"] = transactionDomain.ToString();
                // Stored by reference: the returned dictionary and this field point to the same
                // map, and a null field is stored as a null value.
                hashtable ["transactionDescription"] = transactionDescription;
                return hashtable;
            }

            //function to get hashtable based on parameters

            public static Dictionary<string, object>  ToDictionary(
                string _currentContestName,
                string _rewardsKeyDomain,
                string _rewardsKeyName,
                string _transactionDomain,
                Dictionary<string,object> _transactionDescription
            )
            {
                // Four strings then the description map, in field order; the map goes in unchanged
                // by reference.
                var hashtable = new Dictionary<string, object>();

                hashtable ["currentContestName"] = _currentContestName;
                hashtable ["rewardsKeyDomain"] = _rewardsKeyDomain;
                hashtable ["rewardsKeyName"] = _rewardsKeyName;
                hashtable ["transactionDomain"] = _transactionDomain;
                hashtable ["transactionDescription"] = _transactionDescription;
                return hashtable;
            }
        } // end of public class SetGodfatherOverrideReward

    //-------------------------------------------------------------------------------------------

    } //end of public class CloudBuilder_BatchModels

}
