/*
 * Exposes the native CloudBuilder library's leaderboard, key-value read, binary read and batch
 * calls to C#. Each call returns at once, and its result arrives later through a native callback.
 * The static constructor registers one static handler per operation with native. Each public
 * method stores the caller's callback and then calls the native function; the matching static
 * handler later forwards the error code and JSON result to whatever callback is stored. The score
 * operations keep one callback slot each, while key-value, binary and batch reads keep callbacks
 * in dictionaries keyed by the JSON configuration string, which native hands back as the handler's
 * extra string.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using AOT;
using System;
using TELVOVIO.ClanOfTheCloud;

namespace CloudBuilderUnity {

    public class CGame {

        // Setting below is needed by native as it call Register_..Done within a static method
        // DLL name is default on most platforms
        const string CloudBuilderDllName = "CloudBuilder";
        
        /// <summary>
        /// One slot per score operation, replaced by each new request of that kind. If a second
        /// Score call is made before the first result arrives, both results go to the second
        /// caller's callback.
        /// </summary>
        static CloudBuilderDelegate ScoreDone;
        static CloudBuilderDelegate GetRankDone;
        static CloudBuilderDelegate BestHighScoreDone;
        static CloudBuilderDelegate CenteredScoreDone;
        static CloudBuilderDelegate UserBestScoresDone;

        /// <summary>
        /// Keyed by the exact JSON configuration string. A repeated configuration replaces the
        /// earlier callback, and entries stay in the map after their result is delivered.
        /// </summary>
        static Dictionary<string, CloudBuilderDelegate> KeyValueReadDoneMap;
        static Dictionary<string, CloudBuilderDelegateBinary> BinaryReadDoneMap;
        static Dictionary<string, CloudBuilderDelegate> BatchDoneMap;


        // ----------------------------------------------------------------------------
        // Internal Native Methods

        [DllImport (CloudBuilderDllName)]
        public static extern void CGame_Score(long aHighScore, string aMode, string aScoreType, string aInfoScore, bool aMayVary, string aDomain);

        [DllImport (CloudBuilderDllName)]
        public static extern void CGame_GetRank(long aHighScore, string aMode, string aDomain);

        [DllImport (CloudBuilderDllName)]
        public static extern void CGame_BestHighScore(int aCount, int aPage, string aMode, string aDomain);

        [DllImport (CloudBuilderDllName)]
        public static extern void CGame_CenteredScore(int aCount, string aMode, string aDomain);

        [DllImport (CloudBuilderDllName)]
        public static extern void CGame_UserBestScores(string aDomain);

        [DllImport (CloudBuilderDllName)]
        static extern void CGame_KeyValueRead(string aJSONConfiguration);

        [DllImport (CloudBuilderDllName)]
        static extern void CGame_BinaryRead(string aJSONConfiguration);

        [DllImport (CloudBuilderDllName)]
        static extern void CGame_Batch(string aJSONConfiguration, string aJSONParameters);


        // ----------------------------------------------------------------------------
        // Native interaction can't use delegate with extra param. So we register the 
        // default CGame_..Done, then call static C# methods that will call final callbacks

        // Register the function called from native
        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_ScoreDone(CloudBuilderDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_GetRankDone(CloudBuilderDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_BestHighScoreDone(CloudBuilderDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_CenteredScoreDone(CloudBuilderDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_UserBestScoresDone(CloudBuilderDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_KeyValueReadDone(CloudBuilderDelegateWithString aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_BinaryReadDone(CloudBuilderDelegateBinaryWithString aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CGame_BatchDone(CloudBuilderDelegateWithString aCallback);


        /// <summary>
        /// Runs once before CGame is first used and wires each native completion hook to the
        /// matching static handler below, passing each handler through CUser.Keep first. The three
        /// maps are created at the end, so every public method can index them.
        /// </summary>
        static CGame() {
            Register_CGame_ScoreDone(CUser.Keep<CloudBuilderDelegate>(CGame_ScoreDone));
            Register_CGame_GetRankDone(CUser.Keep<CloudBuilderDelegate>(CGame_GetRankDone));
            Register_CGame_BestHighScoreDone(CUser.Keep<CloudBuilderDelegate>(CGame_BestHighScoreDone));
            Register_CGame_CenteredScoreDone(CUser.Keep<CloudBuilderDelegate>(CGame_CenteredScoreDone));
            Register_CGame_UserBestScoresDone(CUser.Keep<CloudBuilderDelegate>(CGame_UserBestScoresDone));
            Register_CGame_KeyValueReadDone(CUser.Keep<CloudBuilderDelegateWithString>(CGame_KeyValueReadDone));
            Register_CGame_BinaryReadDone(CUser.Keep<CloudBuilderDelegateBinaryWithString>(CGame_BinaryReadDone));
            Register_CGame_BatchDone(CUser.Keep<CloudBuilderDelegateWithString>(CGame_BatchDone));

            KeyValueReadDoneMap = new Dictionary<string, CloudBuilderDelegate>();
            BinaryReadDoneMap = new Dictionary<string, CloudBuilderDelegateBinary>();
            BatchDoneMap = new Dictionary<string, CloudBuilderDelegate>();
        }


        /// <summary>
        /// Sends a score to native for the caller's domain; aForce is passed as native's aMayVary
        /// flag. The result arrives through CGame_ScoreDone, not from this method.
        /// </summary>
        public static void Score(CloudBuilderDelegate aCallback,
                                 long aHighScore,
                                 string aMode,
                                 string aScoreType,
                                 string aInfoScore,
                                 bool aForce,
                                 string aDomain)
        {
            // The slot is filled before the native call, so it is already in place if the result
            // is delivered during that call.
            ScoreDone = aCallback;
            CGame_Score(aHighScore, aMode, aScoreType, aInfoScore, aForce, aDomain);
        }

        /// <summary>
        /// Passes the score, mode and domain to native unchanged; the result comes back as an error
        /// code and JSON string through CGame_GetRankDone.
        /// </summary>
        public static void GetRank(CloudBuilderDelegate aCallback,
                                   long aHighScore,
                                   string aMode,
                                   string aDomain)
        {
            GetRankDone = aCallback;
            CGame_GetRank(aHighScore, aMode, aDomain);
        }

        /// <summary>
        /// aCount and aPage go to native unchanged, with no range check on this side;
        /// CGame_BestHighScoreDone delivers the result.
        /// </summary>
        public static void BestHighScore(CloudBuilderDelegate aCallback,
                                         int aCount,
                                         int aPage,
                                         string aMode,
                                         string aDomain)
        {
            BestHighScoreDone = aCallback;
            CGame_BestHighScore(aCount, aPage, aMode, aDomain);
        }

        /// <summary>
        /// aCount goes to native unchanged; the result comes back through CGame_CenteredScoreDone.
        /// </summary>
        public static void CenteredScore(CloudBuilderDelegate aCallback,
                                         int aCount,
                                         string aMode,
                                         string aDomain)
        {
            CenteredScoreDone = aCallback;
            CGame_CenteredScore(aCount, aMode, aDomain);
        }

        public static void UserBestScores(CloudBuilderDelegate aCallback,
                                          string aDomain)
        {
            UserBestScoresDone = aCallback;
            CGame_UserBestScores(aDomain);
        }

        /// <summary>
        /// The configuration string is both the request payload and the lookup key. Native passes
        /// it back as aParam to CGame_KeyValueReadDone, so the callback is found only if that
        /// string matches exactly. A null configuration throws from the dictionary indexer before
        /// native is called.
        /// </summary>
        public static void KeyValueRead(string aJSONConfiguration,
                                        CloudBuilderDelegate aCallback)
        {
            KeyValueReadDoneMap[aJSONConfiguration] = aCallback;
            CGame_KeyValueRead(aJSONConfiguration);
        }

        /// <summary>
        /// Keyed the same way as KeyValueRead. The callback type also receives the raw buffer
        /// pointer and size from CGame_BinaryReadDone.
        /// </summary>
        public static void BinaryRead(string aJSONConfiguration,
                                      CloudBuilderDelegateBinary aCallback)
        {
            BinaryReadDoneMap[aJSONConfiguration] = aCallback;
            CGame_BinaryRead(aJSONConfiguration);
        }

        /// <summary>
        /// Only aJSONConfiguration is used as the key. Two batches with the same configuration but
        /// different aJSONParameters share one slot, and the later callback receives both results.
        /// </summary>
        public static void Batch(CloudBuilderDelegate aCallback,
                                 string aJSONConfiguration,
                                 string aJSONParameters)
        {
            BatchDoneMap[aJSONConfiguration] = aCallback;
            CGame_Batch(aJSONConfiguration, aJSONParameters);
        }

        // ----------------------------------------------------------------------------

        [MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
        static void CGame_ScoreDone(eErrorCode aErrorCode, string aJSONResult) {
            // A null slot means no request of this kind has stored a callback, and the result is
            // then dropped without a log entry.
            if(ScoreDone != null) ScoreDone(aErrorCode, aJSONResult);
        }

        [MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
        static void CGame_GetRankDone(eErrorCode aErrorCode, string aJSONResult) {
            if(GetRankDone != null) GetRankDone(aErrorCode, aJSONResult);
        }

        [MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
        static void CGame_BestHighScoreDone(eErrorCode aErrorCode, string aJSONResult) {
            if(BestHighScoreDone != null) BestHighScoreDone(aErrorCode, aJSONResult);
        }

        [MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
        static void CGame_CenteredScoreDone(eErrorCode aErrorCode, string aJSONResult) {
            if(CenteredScoreDone != null) CenteredScoreDone(aErrorCode, aJSONResult);
        }

        [MonoPInvokeCallback(typeof(CloudBuilderDelegate))]
        static void CGame_UserBestScoresDone(eErrorCode aErrorCode, string aJSONResult) {
            if(UserBestScoresDone != null) UserBestScoresDone(aErrorCode, aJSONResult);
        }

        [MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
        static void CGame_KeyValueReadDone(eErrorCode aErrorCode, string aJSONResult, string aParam) {
            // A missing key and a key holding a null callback are logged as separate errors, and
            // in both cases the result is dropped. Because the entry is not removed, a later
            // result carrying the same configuration calls the same callback again.
            if(KeyValueReadDoneMap.ContainsKey(aParam)) {
                if(KeyValueReadDoneMap[aParam] != null) {
                    KeyValueReadDoneMap[aParam](aErrorCode, aJSONResult);
                } else {
                    CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_KeyValueReadDone, null in dictionary : "+aParam);
                }                
            } else {
                CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_KeyValueReadDone, key not found in dictionary : "+aParam);
            }
        }

        /// <summary>
        /// Uses the same lookup as the key-value handler, and also forwards the native buffer
        /// pointer and its byte size unchanged. The callback receives the raw pointer and must read
        /// the bytes itself.
        /// </summary>
        [MonoPInvokeCallback(typeof(CloudBuilderDelegateBinaryWithString))]
        static void CGame_BinaryReadDone(eErrorCode aErrorCode, string aJSONResult, IntPtr aPointer, uint aSize, string aParam) {
            if(BinaryReadDoneMap.ContainsKey(aParam)) {
                if(BinaryReadDoneMap[aParam] != null) {
                    BinaryReadDoneMap[aParam](aErrorCode, aJSONResult, aPointer, aSize);
                } else {
                    CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_BinaryReadDone, null in dictionary : "+aParam);
                }                
            } else {
                CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_BinaryReadDone, key not found in dictionary : "+aParam);
            }
        }

        /// <summary>
        /// Looked up by the configuration string only, as stored by Batch; missing and null entries
        /// are logged separately.
        /// </summary>
        [MonoPInvokeCallback(typeof(CloudBuilderDelegateWithString))]
        static void CGame_BatchDone(eErrorCode aErrorCode, string aJSONResult, string aParam) {
            if(BatchDoneMap.ContainsKey(aParam)) {
                if(BatchDoneMap[aParam] != null) {
                    BatchDoneMap[aParam](aErrorCode, aJSONResult);
                } else {
                    CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_BatchDone, null in dictionary : "+aParam);
                }                
            } else {
                CloudBuilderManager.DebugLog(CloudBuilderManager.eDebugLogLevel.Error, "[COTC WRAPPER] CGame_BatchDone, key not found in dictionary : "+aParam);
            }
        }

        // ----------------------------------------------------------------------------

        public static void Score(long aHighScore,
                                 string aMode,
                                 string aScoreType,
                                 string aInfoScore,
                                 bool aMayVary,
                                 CloudBuilderDelegate aCallback)
        {
            // The overloads from here on take the callback last and always pass the literal domain
            // "private" to native. Otherwise they store callbacks in the same slots as the
            // overloads above, so results from either form reach the last stored callback.
            ScoreDone = aCallback;
            CGame_Score(aHighScore, aMode, aScoreType, aInfoScore, aMayVary, "private");
        }

        public static void GetRank(long aHighScore,
                                   string aMode,
                                   CloudBuilderDelegate aCallback)
        {
            GetRankDone = aCallback;
            CGame_GetRank(aHighScore, aMode, "private");
        }

        public static void BestHighScore(int aCount,
                                         int aPage,
                                         string aMode,
                                         CloudBuilderDelegate aCallback)
        {
            BestHighScoreDone = aCallback;
            CGame_BestHighScore(aCount, aPage, aMode, "private");
        }

        public static void CenteredScore(int aCount,
                                         string aMode,
                                         CloudBuilderDelegate aCallback)
        {
            CenteredScoreDone = aCallback;
            CGame_CenteredScore(aCount, aMode, "private");
        }

        public static void UserBestScores(CloudBuilderDelegate aCallback)
        {
            UserBestScoresDone = aCallback;
            CGame_UserBestScores("private");
        }
    } // CGame
} // namespace
