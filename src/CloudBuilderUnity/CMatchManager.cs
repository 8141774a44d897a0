using LitJson;
using System.Runtime.InteropServices;
using UnityEngine;

namespace CloudBuilderUnity
{
    public class CMatchManager
    {
        /// <summary>
        /// Asynchronously sends a home server match creation request.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "rules" : "rules",
        /// "shoe_pools" : "shoe_pools",
        /// "max_players" : "max_players",
        /// "private" : "is_private",
        /// "creator_meta" : "creator_meta",
        /// "join_policy" : "join_policy",
        /// "host" : "host",
        /// "port" : "port",
        /// "lobby_service" : "lobby_service",
        /// "lobby_realm" : "lobby_realm",
        /// "match_service" : "match_service",
        /// "match_realm" : "match_realm"
        /// </summary>
        public static void HLCreateMatch( MatchResultDelegate aCallback, string aJSONConfiguration ) { HLCreateMatchDone = aCallback; CMatchManager_HLCreateMatch( aJSONConfiguration ); }
        /// <summary>
        /// Asynchronously sends a home server match joining request.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "host" : "host",
        /// "port" : "port"
        /// </summary>
        public static void HLJoinMatch( MatchResultDelegate aCallback, string aJSONConfiguration ) { HLJoinMatchDone = aCallback; CMatchManager_HLJoinMatch( aJSONConfiguration ); }
        /// <summary>
        /// Asynchronously sends a home server match join token restore request using the live persisted token of the match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "host" : "host",
        /// "port" : "port",
        /// "match_id" : "match_id",
        /// "match_token" : "match_token",
        /// "match_type" : "match_type",
        /// "backend_version" : "backend_version"
        /// </summary>
        public static void HLRestoreMatch( MatchResultDelegate aCallback, string aJSONConfiguration ) { HLRestoreMatchDone = aCallback; CMatchManager_HLRestoreMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to create a match and join it.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "board" : "board",
        /// "rules" : "rules",
        /// "shoe_pools" : "shoe_pools",
        /// "max_players" : "max_players",
        /// "private" : "private",
        /// "room_creator_meta" : "room_creator_meta",
        /// "room_join_policy" : "room_join_policy"
        /// </summary>
        public static void CreateMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { CreateMatchDone = aCallback; CMatchManager_CreateMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP GET JSON request to get the list of matches.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "filter" : "filter",
        /// "limit" : "limit",
        /// "skip" : "skip"
        /// </summary>
        public static void ListMatches( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { ListMatchesDone = aCallback; CMatchManager_ListMatches( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP GET JSON request to get the information of a match with a given ID.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_id" : "match_id"
        /// </summary>
        public static void FetchMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { FetchMatchDone = aCallback; CMatchManager_FetchMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to join a match with a given ID.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_id" : "match_id"
        /// </summary>
        public static void JoinMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { JoinMatchDone = aCallback; CMatchManager_JoinMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to invite an user to play a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_id" : "match_id",
        /// "user_id" : "user_id"
        /// </summary>
        public static void InvitePlayer( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { InvitePlayerDone = aCallback; CMatchManager_InvitePlayer( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to dismiss an invitation to join a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_id" : "match_id"
        /// </summary>
        public static void DismissInvitation( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { DismissInvitationDone = aCallback; CMatchManager_DismissInvitation( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to publish a post a move to a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_type" : "match_type",
        /// "match_id" : "match_id",
        /// "move" : "move",
        /// "action" : "action",
        /// "last_move_timestamp" : "long timestamp",
        /// "decrement_counter" : "int value"
        /// </summary>
        public static void PostMove( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { PostMoveDone = aCallback; CMatchManager_PostMove( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to draw a tile from the shoe from a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_type" : "match_type",
        /// "match_id" : "match_id"
        /// </summary>
        public static void DrawFromShoe( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { DrawFromShoeDone = aCallback; CMatchManager_DrawFromShoe( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to leave a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_type" : "match_type",
        /// "match_id" : "match_id"
        /// </summary>
        public static void LeaveMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { LeaveMatchDone = aCallback; CMatchManager_LeaveMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to finish a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_type" : "match_type",
        /// "match_id" : "match_id"
        /// </summary>
        public static void FinishMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { FinishMatchDone = aCallback; CMatchManager_FinishMatch( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP DELETE JSON request to delete a match.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "match_id" : "match_id"
        /// </summary>
        public static void DeleteMatch( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { DeleteMatchDone = aCallback; CMatchManager_DeleteMatch( aJSONConfiguration ); }

#region Private

        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_HLCreateMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_HLJoinMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_HLRestoreMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_CreateMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_ListMatches( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_FetchMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_JoinMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_InvitePlayer( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_DismissInvitation( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_PostMove( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_DrawFromShoe( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_LeaveMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_FinishMatch( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CMatchManager_DeleteMatch( string aJSONConfiguration );

        private const string CloudBuilderDllName = "CloudBuilder";
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_HLCreateMatchDone( MatchResultInternalDelegate aCallback );
        private static MatchResultDelegate HLCreateMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( MatchResultInternalDelegate ) )]
        static void CMatchManager_HLCreateMatchDone( eErrorCode aErrorCode, string aJSONResult, System.IntPtr aMatch )
        {
            if( HLCreateMatchDone != null )
                HLCreateMatchDone( aErrorCode, aJSONResult, new CMatch( aMatch ) );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_HLJoinMatchDone( MatchResultInternalDelegate aCallback );
        private static MatchResultDelegate HLJoinMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( MatchResultInternalDelegate ) )]
        static void CMatchManager_HLJoinMatchDone( eErrorCode aErrorCode, string aJSONResult, System.IntPtr aMatch )
        {
            if( HLJoinMatchDone != null )
                HLJoinMatchDone( aErrorCode, aJSONResult, new CMatch( aMatch ) );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_HLRestoreMatchDone( MatchResultInternalDelegate aCallback );
        private static MatchResultDelegate HLRestoreMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( MatchResultInternalDelegate ) )]
        static void CMatchManager_HLRestoreMatchDone( eErrorCode aErrorCode, string aJSONResult, System.IntPtr aMatch )
        {
            if( HLRestoreMatchDone != null )
                HLRestoreMatchDone( aErrorCode, aJSONResult, new CMatch( aMatch ) );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_CreateMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate CreateMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_CreateMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( CreateMatchDone != null )
                CreateMatchDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_ListMatchesDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate ListMatchesDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_ListMatchesDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( ListMatchesDone != null )
                ListMatchesDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_FetchMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate FetchMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_FetchMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( FetchMatchDone != null )
                FetchMatchDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_JoinMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate JoinMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_JoinMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( JoinMatchDone != null )
                JoinMatchDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_InvitePlayerDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate InvitePlayerDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_InvitePlayerDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( InvitePlayerDone != null )
                InvitePlayerDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_DismissInvitationDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate DismissInvitationDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_DismissInvitationDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( DismissInvitationDone != null )
                DismissInvitationDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_PostMoveDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate PostMoveDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_PostMoveDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( PostMoveDone != null )
                PostMoveDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_DrawFromShoeDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate DrawFromShoeDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_DrawFromShoeDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( DrawFromShoeDone != null )
                DrawFromShoeDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_LeaveMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate LeaveMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_LeaveMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( LeaveMatchDone != null )
                LeaveMatchDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_FinishMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate FinishMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_FinishMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( FinishMatchDone != null )
                FinishMatchDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CMatchManager_DeleteMatchDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate DeleteMatchDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CMatchManager_DeleteMatchDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( DeleteMatchDone != null )
                DeleteMatchDone( aErrorCode, aJSONResult );
        }
        
        static CMatchManager()
        {
            Register_CMatchManager_HLCreateMatchDone( CUser.Keep<MatchResultInternalDelegate>( CMatchManager_HLCreateMatchDone ) );
            Register_CMatchManager_HLJoinMatchDone( CUser.Keep<MatchResultInternalDelegate>( CMatchManager_HLJoinMatchDone ) );
            Register_CMatchManager_HLRestoreMatchDone( CUser.Keep<MatchResultInternalDelegate>( CMatchManager_HLRestoreMatchDone ) );
            Register_CMatchManager_CreateMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_CreateMatchDone ) );
            Register_CMatchManager_ListMatchesDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_ListMatchesDone ) );
            Register_CMatchManager_FetchMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_FetchMatchDone ) );
            Register_CMatchManager_JoinMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_JoinMatchDone ) );
            Register_CMatchManager_InvitePlayerDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_InvitePlayerDone ) );
            Register_CMatchManager_DismissInvitationDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_DismissInvitationDone ) );
            Register_CMatchManager_PostMoveDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_PostMoveDone ) );
            Register_CMatchManager_DrawFromShoeDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_DrawFromShoeDone ) );
            Register_CMatchManager_LeaveMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_LeaveMatchDone ) );
            Register_CMatchManager_FinishMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_FinishMatchDone ) );
            Register_CMatchManager_DeleteMatchDone( CUser.Keep<CloudBuilderDelegate>( CMatchManager_DeleteMatchDone ) );
        }
#endregion

        public abstract class CMatchEventListener
        {
            public abstract void onMatchEventReceived( string aJSONEvent );
        }
    }
}
