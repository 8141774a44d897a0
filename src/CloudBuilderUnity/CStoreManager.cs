using UnityEngine;
using System.Runtime.InteropServices;

namespace CloudBuilderUnity
{
    public class CStoreManager
    {
        /// <summary>
        /// Performs an HTTP GET JSON request to fetch product information from the catalog.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "product_ids" : "array of product ids",
        /// </summary>
        public static void FetchProductInformation( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { FetchProductInformationDone = aCallback; CStoreManager_FetchProductInformation( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP GET JSON request to get information about past purchases.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "" : ""
        /// </summary>
        public static void GetPurchaseHistory( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { GetPurchaseHistoryDone = aCallback; CStoreManager_GetPurchaseHistory( aJSONConfiguration ); }
        /// <summary>
        /// Performs an HTTP POST JSON request to launch a purchase.
        /// aJSONConfiguration may contain the following additional options besides the CloudBuilder required ones :
        /// "provider" : "ios | google_play",
        /// "receipt" : "receipt",
        /// "email" : "email",
        /// "pro_mode" : "true | false"
        /// </summary>
        public static void LaunchPurchase( CloudBuilderDelegate aCallback, string aJSONConfiguration ) { LaunchPurchaseDone = aCallback; CStoreManager_LaunchPurchase( aJSONConfiguration ); }

#region Private

        [DllImport( CloudBuilderDllName )] private static extern void CStoreManager_FetchProductInformation( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CStoreManager_GetPurchaseHistory( string aJSONConfiguration );
        [DllImport( CloudBuilderDllName )] private static extern void CStoreManager_LaunchPurchase( string aJSONConfiguration );

        private const string CloudBuilderDllName = "CloudBuilder";
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CStoreManager_FetchProductInformationDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate FetchProductInformationDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CStoreManager_FetchProductInformationDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( FetchProductInformationDone != null )
                FetchProductInformationDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CStoreManager_GetPurchaseHistoryDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate GetPurchaseHistoryDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CStoreManager_GetPurchaseHistoryDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( GetPurchaseHistoryDone != null )
                GetPurchaseHistoryDone( aErrorCode, aJSONResult );
        }
        
        [DllImport( CloudBuilderDllName )] private static extern void Register_CStoreManager_LaunchPurchaseDone( CloudBuilderDelegate aCallback );
        private static CloudBuilderDelegate LaunchPurchaseDone = null;
        [AOT.MonoPInvokeCallback( typeof( CloudBuilderDelegate ) )]
        static void CStoreManager_LaunchPurchaseDone( eErrorCode aErrorCode, string aJSONResult )
        {
            if( LaunchPurchaseDone != null )
                LaunchPurchaseDone( aErrorCode, aJSONResult );
        }
        
        static CStoreManager()
        {
            Register_CStoreManager_FetchProductInformationDone( CStoreManager_FetchProductInformationDone );
            Register_CStoreManager_GetPurchaseHistoryDone( CStoreManager_GetPurchaseHistoryDone );
            Register_CStoreManager_LaunchPurchaseDone( CStoreManager_LaunchPurchaseDone );
        }
#endregion
    }
}
