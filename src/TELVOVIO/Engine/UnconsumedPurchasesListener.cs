/*
 * Receives the purchases not yet consumed, or a failure code, or an error message when the query
 * fails.
 */
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
    public interface UnconsumedPurchasesListener
    {
        void OnReceiveUnconsumedPurchases(List<Purchase> purchases);
        void OnReceiveUnconsumedPurchasesFailure(BillingResponseCode responseCode);
        void OnReceiveUnconsumedPurchasesError(string errorMessage);
    }
}
