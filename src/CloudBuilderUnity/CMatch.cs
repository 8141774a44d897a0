/*
 * Wraps one native match handle per CMatch. It reads match fields through native getters and sends
 * move, draw, leave and finish requests whose results come back through native callbacks. Four
 * static handlers, registered once in the static constructor, receive the native match pointer and
 * look it up in a static map of weak references to find the CMatch. They then call that instance's
 * stored callback, passing the instance itself. The finalizer removes the map entry and destroys
 * the native match, after which a late result for that pointer is ignored.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using AOT;

namespace CloudBuilderUnity {

    public class CMatch {
        // Setting below is needed by native as it call Register_..Done within a static method
        // DLL name is default on most platforms
        const string CloudBuilderDllName = "CloudBuilder";

        /// <summary>
        /// Passed to every native call and destroyed in the finalizer. Registering the same pointer
        /// for a second CMatch makes the constructor throw.
        /// </summary>
        public IntPtr mNativeMatch;
        /// <summary>
        /// Keyed by native match pointer. Its values are weak, so only the caller's own references
        /// keep a CMatch alive. Every access locks the dictionary because the finalizer runs on the
        /// runtime's finalizer thread.
        /// </summary>
        static Dictionary<IntPtr, WeakReference> mMatchsMap;

        // Delegates handed to native are kept referenced so they are never collected
        static MatchResultInternalDelegate mPostMoveDoneCallback;
        static MatchResultInternalDelegate mDrawFromShoeDoneCallback;
        static MatchResultInternalDelegate mLeaveDoneCallback;
        static MatchResultInternalDelegate mFinishDoneCallback;
        
        /// <summary>
        /// One callback slot per request kind for each instance; a new request of the same kind
        /// replaces the stored callback.
        /// </summary>
        MatchResultDelegate PostMoveDone;
        MatchResultDelegate DrawFromShoeDone;
        MatchResultDelegate LeaveDone;
        MatchResultDelegate FinishDone;

        // ----------------------------------------------------------------------------
        // Internal Native Methods

        [DllImport (CloudBuilderDllName)]
        static extern IntPtr CMatch_GetGamerId(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern IntPtr CMatch_GetLastEventId(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern IntPtr CMatch_GetMatchId(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern IntPtr CMatch_GetPlayers(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern int CMatch_GetStatus(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern bool CMatch_IsCreator(IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern void CMatch_PostMove(string aMoveData, string aOptionalUpdatedGameState, string aOptionalAdditionalData, IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern void CMatch_DrawFromShoe(int aCount, string aOptionalAdditionalData, IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern void CMatch_Leave(string aOptionalAdditionalData, IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern void CMatch_Finish(string aOptionalAdditionalData, IntPtr aMatch);

        [DllImport (CloudBuilderDllName)]
        static extern void CMatch_DestroyMatch(IntPtr aMatch);


        // ----------------------------------------------------------------------------
        // Native interaction can't use delegate with extra param. So we register the 
        // default CMatch_..Done, then call static C# methods that will call final callbacks

        // Register the function called from native
        [DllImport (CloudBuilderDllName)]
        static extern void Register_CMatch_PostMoveDone(MatchResultInternalDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CMatch_DrawFromShoeDone(MatchResultInternalDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CMatch_LeaveDone(MatchResultInternalDelegate aCallback);

        [DllImport (CloudBuilderDllName)]
        static extern void Register_CMatch_FinishDone(MatchResultInternalDelegate aCallback);


        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each native pointer can be wrapped by only
        /// one CMatch while that CMatch's entry remains in the map.
        /// </summary>
        public CMatch(IntPtr aNativeMatch) {
            mNativeMatch = aNativeMatch;
            lock(mMatchsMap) mMatchsMap.Add(aNativeMatch, new WeakReference(this));
        }

        /// <summary>
        /// Keeps the handler delegates in static fields before handing them to native, then creates
        /// the map. A static constructor finishes before any instance constructor runs, so the map
        /// exists before the first Add.
        /// </summary>
        static CMatch() {
            mPostMoveDoneCallback = CMatch_PostMoveDone;
            mDrawFromShoeDoneCallback = CMatch_DrawFromShoeDone;
            mLeaveDoneCallback = CMatch_LeaveDone;
            mFinishDoneCallback = CMatch_FinishDone;
            Register_CMatch_PostMoveDone(mPostMoveDoneCallback);
            Register_CMatch_DrawFromShoeDone(mDrawFromShoeDoneCallback);
            Register_CMatch_LeaveDone(mLeaveDoneCallback);
            Register_CMatch_FinishDone(mFinishDoneCallback);

            mMatchsMap = new Dictionary<IntPtr, WeakReference>();
        }


        public string GetGamerId() {
            // Native returns a pointer to a C string, which PtrToStringAnsi copies into a new
            // managed string; a zero pointer yields null. The next three getters work the same
            // way.
            return Marshal.PtrToStringAnsi(CMatch_GetGamerId(mNativeMatch));
        }

        public string GetLastEventId() {
            return Marshal.PtrToStringAnsi(CMatch_GetLastEventId(mNativeMatch));
        }

        public string GetMatchId() {
            return Marshal.PtrToStringAnsi(CMatch_GetMatchId(mNativeMatch));
        }

        public string GetPlayers() {
            return Marshal.PtrToStringAnsi(CMatch_GetPlayers(mNativeMatch));
        }

        /// <summary>
        /// The native int is cast without a check, so any value other than 1 or 2 becomes an
        /// unnamed State value.
        /// </summary>
        public State GetStatus() {
            return (State)CMatch_GetStatus(mNativeMatch);
        }

        public bool IsCreator() {
            return CMatch_IsCreator(mNativeMatch);
        }

        /// <summary>
        /// The callback is stored before the native call, and CMatch_PostMoveDone later finds it
        /// through mNativeMatch in the map. The other three requests follow the same order.
        /// </summary>
        public void PostMove(MatchResultDelegate aCallback, string aMoveData, string aOptionalUpdatedGameState, string aOptionalAdditionalData) {
            PostMoveDone = aCallback;
            CMatch_PostMove(aMoveData, aOptionalUpdatedGameState, aOptionalAdditionalData, mNativeMatch);
        }

        public void DrawFromShoe(MatchResultDelegate aCallback, int aCount, string aOptionalAdditionalData) {
            DrawFromShoeDone = aCallback;
            CMatch_DrawFromShoe(aCount, aOptionalAdditionalData, mNativeMatch);
        }

        public void Leave(MatchResultDelegate aCallback, string aOptionalAdditionalData) {
            LeaveDone = aCallback;
            CMatch_Leave(aOptionalAdditionalData, mNativeMatch);
        }

        public void Finish(MatchResultDelegate aCallback, string aOptionalAdditionalData) {
            FinishDone = aCallback;
            CMatch_Finish(aOptionalAdditionalData, mNativeMatch);
        }

        /// <summary>
        /// Runs when the collector finalizes this object. A handler that runs after the removal
        /// finds no entry for the pointer. One that runs before it sees a null Target, because a
        /// short weak reference is cleared before finalization, and does nothing.
        /// </summary>
        ~CMatch() {
            lock(mMatchsMap) mMatchsMap.Remove(mNativeMatch);
            CMatch_DestroyMatch(mNativeMatch);
        }

        [MonoPInvokeCallback(typeof(MatchResultInternalDelegate))]
        static void CMatch_PostMoveDone(eErrorCode aErrorCode, string aJSONResult, IntPtr aMatch) {
            // The lock stays held while the user callback runs, so the finalizer's removal waits
            // until the callback returns. A collected CMatch yields a null Target, and the result
            // is then dropped.
            lock(mMatchsMap) if(mMatchsMap.ContainsKey(aMatch)) {
                CMatch lMatch = (CMatch)mMatchsMap[aMatch].Target;
                if(lMatch != null && lMatch.PostMoveDone != null) lMatch.PostMoveDone(aErrorCode, aJSONResult, lMatch);
            }
        }

        [MonoPInvokeCallback(typeof(MatchResultInternalDelegate))]
        static void CMatch_DrawFromShoeDone(eErrorCode aErrorCode, string aJSONResult, IntPtr aMatch) {
            lock(mMatchsMap) if(mMatchsMap.ContainsKey(aMatch)) {
                CMatch lMatch = (CMatch)mMatchsMap[aMatch].Target;
                if(lMatch != null && lMatch.DrawFromShoeDone != null) lMatch.DrawFromShoeDone(aErrorCode, aJSONResult, lMatch);
            }
        }

        [MonoPInvokeCallback(typeof(MatchResultInternalDelegate))]
        static void CMatch_LeaveDone(eErrorCode aErrorCode, string aJSONResult, IntPtr aMatch) {
            lock(mMatchsMap) if(mMatchsMap.ContainsKey(aMatch)) {
                CMatch lMatch = (CMatch)mMatchsMap[aMatch].Target;
                if(lMatch != null && lMatch.LeaveDone != null) lMatch.LeaveDone(aErrorCode, aJSONResult, lMatch);
            }
        }

        [MonoPInvokeCallback(typeof(MatchResultInternalDelegate))]
        static void CMatch_FinishDone(eErrorCode aErrorCode, string aJSONResult, IntPtr aMatch) {
            lock(mMatchsMap) if(mMatchsMap.ContainsKey(aMatch)) {
                CMatch lMatch = (CMatch)mMatchsMap[aMatch].Target;
                if(lMatch != null && lMatch.FinishDone != null) lMatch.FinishDone(aErrorCode, aJSONResult, lMatch);
            }
        }

        /// <summary>
        /// RUNNING and FINISHED mirror the ints returned by CMatch_GetStatus; 0 has no name.
        /// </summary>
        public enum State {
            RUNNING = 1,
            FINISHED = 2
        }
    }
}//namespace
