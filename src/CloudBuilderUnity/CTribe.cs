using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LitJson;

namespace CloudBuilderUnity
{
    public class CTribe
    {

        /// <summary>
        /// Performs an HTTP GET JSON request to list users using Tribe.
        /// </summary>
        /// <param name="aContainsString">Filter the results to display only those containing the string. If empty or null it will return users unfiltered. Max 5 tokens if delimited by white spaces.</param>
        /// <param name="aLimit">Fetch the number of users asked. Minimum of 1 and maximum of 50. If 0 or null it will default to 10.</param>
        /// <param name="aSkip">Skip the aNumber of users asked. Minimum of 1. If 0 or null it will default to 0.</param>
        public static void ListUsers( string aContainsString, int aLimit, int aSkip, CloudBuilderDelegate aCallback )
        {
            ListUsersDone = aCallback; CTribe_ListUsers( aContainsString, aLimit, aSkip );
        }

        /// <summary>
        /// Performs an HTTP GET JSON request to fetch the players friendships.
        /// </summary>
        public static void ListFriends( CloudBuilderDelegate aCallback )
        {
            ListFriendsDone = aCallback; CTribe_ListFriends( "private" );
        }
        public static void ListFriends( CloudBuilderDelegate aCallback, string aDomain )
        {
            ListFriendsDone = aCallback; CTribe_ListFriends( aDomain );
        }
        /// <summary>
        /// Performs an HTTP POST JSON request to blacklist friends.
        /// </summary>
        public static void BlacklistFriends( CloudBuilderDelegate aCallback )
        {
            BlacklistFriendsDone = aCallback; CTribe_BlacklistFriends( "private" );
        }
        public static void BlacklistFriends( CloudBuilderDelegate aCallback, string aDomain )
        {
            BlacklistFriendsDone = aCallback; CTribe_BlacklistFriends( aDomain );
        }
        /// <summary>
        /// Performs an HTTP POST JSON request to change the relationship status of a friend.
        /// </summary>
        /// <param name="aFriendID">The ID of the friend to change the status to</param>
        /// <param name="aNewState">The new relationship status</param>
        public static void ChangeRelationshipStatus( string aFriendID, string aNewState, CloudBuilderDelegate aCallback )
        {
            ChangeRelationshipStatusDone = aCallback;

            Dictionary<string, object> jsonOptions = new Dictionary<string, object>();
            jsonOptions["id"] = aFriendID;
            jsonOptions["status"] = aNewState;
            CTribe_ChangeRelationshipStatus( LitJson.JsonMapper.ToJson( jsonOptions ) );
        }
        public static void ChangeRelationshipStatus( CloudBuilderDelegate aCallback, string aJSONOptions )
        {
            ChangeRelationshipStatusDone = aCallback; CTribe_ChangeRelationshipStatus( aJSONOptions );
        }
        /// <summary>
        /// Performs an HTTP GET JSON request to fetch the best high score of the given mode of the user friends.
        /// </summary>
        /// <param name="aCount">The amount of friends to sample per page. Minimum of 1, maximum of 100. If 0 or null it will show all friends in 1 page.</param>
        /// <param name="aPage">The index of the page to be looked. Minimum of 1. If 0 or null the first page is looked.</param>
        /// <param name="aMode">The mode of the score. A store mode can be queried with "store#<store_mode>"</param>
        public static void FriendsBestHighScore( int aCount, int aPage, string aMode, CloudBuilderDelegate aCallback )
        {
            FriendsBestHighScoreDone = aCallback; CTribe_FriendsBestHighScore( aCount, aPage, aMode, "private" );
        }
        public static void FriendsBestHighScore( CloudBuilderDelegate aCallback, int aCount, int aPage, string aMode, string aDomain )
        {
            FriendsBestHighScoreDone = aCallback; CTribe_FriendsBestHighScore( aCount, aPage, aMode, aDomain );
        }

        /// <summary>
        /// Performs an HTTP GET JSON request to list friends in a given network on the social graph.
        /// </summary>
        public static void ListNetworkFriends( string aNetwork, CloudBuilderDelegate aCallback )
        {
            ListNetworkFriendsDone = aCallback; CTribe_ListNetworkFriends( aNetwork, "private" );
        }
        public static void ListNetworkFriends( CloudBuilderDelegate aCallback, string aNetwork, string aDomain )
        {
            ListNetworkFriendsDone = aCallback; CTribe_ListNetworkFriends( aNetwork, aDomain );
        }

        /// <summary>
        /// Performs an HTTP GET JSON request to find opponents.
        /// </summary>
        public static void FindOpponents( string aJSONFilter, CloudBuilderDelegate aCallback )
        {
            FindOpponentsDone = aCallback; CTribe_FindOpponents( aJSONFilter, "private" );
        }
        public static void FindOpponents( CloudBuilderDelegate aCallback, string aJSONFilter, string aDomain )
        {
            FindOpponentsDone = aCallback; CTribe_FindOpponents( aJSONFilter, aDomain );
        }

#region Private

        [DllImport( CloudBuilderDllName )] private static extern void CTribe_ListUsers( string aContainsString, int aLImit, int aSkip );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_ListFriends( string aDomain );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_BlacklistFriends( string aDomain );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_ChangeRelationshipStatus( string aJSONOptions );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_FriendsBestHighScore( int aCount, int aPage, string aMode, string aDomain );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_ListNetworkFriends( string aNetwork, string aDomain );
        [DllImport( CloudBuilderDllName )] private static extern void CTribe_FindOpponents( string aJSONFilter, string aDomain );

        private const string CloudBuilderDllName = "CloudBuilder";
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_ListUsersDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate ListUsersDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_ListUsersDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if (ListUsersDone != null) ListUsersDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_ListFriendsDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate ListFriendsDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_ListFriendsDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( ListFriendsDone != null )
                ListFriendsDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_BlacklistFriendsDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate BlacklistFriendsDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_BlacklistFriendsDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( BlacklistFriendsDone != null )
                BlacklistFriendsDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_ChangeRelationshipStatusDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate ChangeRelationshipStatusDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_ChangeRelationshipStatusDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( ChangeRelationshipStatusDone != null )
                ChangeRelationshipStatusDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_FriendsBestHighScoreDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate FriendsBestHighScoreDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_FriendsBestHighScoreDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( FriendsBestHighScoreDone != null )
                FriendsBestHighScoreDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_ListNetworkFriendsDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate ListNetworkFriendsDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_ListNetworkFriendsDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( ListNetworkFriendsDone != null )
                ListNetworkFriendsDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CTribe_FindOpponentsDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate FindOpponentsDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CTribe_FindOpponentsDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( FindOpponentsDone != null )
                FindOpponentsDone( aErrorCode, aJSONResult );
        }
        
        private static readonly CloudBuilderDelegate[] RegisteredCallbacks = new CloudBuilderDelegate[]
        {
            CTribe_ListUsersDone,
            CTribe_ListFriendsDone,
            CTribe_BlacklistFriendsDone,
            CTribe_ChangeRelationshipStatusDone,
            CTribe_FriendsBestHighScoreDone,
            CTribe_ListNetworkFriendsDone,
            CTribe_FindOpponentsDone
        };

        static CTribe()
        {
            Register_CTribe_ListUsersDone( RegisteredCallbacks[0] );
            Register_CTribe_ListFriendsDone( RegisteredCallbacks[1] );
            Register_CTribe_BlacklistFriendsDone( RegisteredCallbacks[2] );
            Register_CTribe_ChangeRelationshipStatusDone( RegisteredCallbacks[3] );
            Register_CTribe_FriendsBestHighScoreDone( RegisteredCallbacks[4] );
            Register_CTribe_ListNetworkFriendsDone( RegisteredCallbacks[5] );
            Register_CTribe_FindOpponentsDone( RegisteredCallbacks[6] );
        }
#endregion
    }
}
