/*
 * Product detail callbacks: a list of detail strings on success, a BillingResponseCode on failure,
 * or an error message.
 */
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
    public interface ProductsDetailsListener
    {
        void OnProductsDetailsReceive(List<string> JDProductsDetailsListener);
        void OnProductsDetailsReceiveFailure(BillingResponseCode responseCode);
        void OnProductsDetailsReceiveError(string errorMessage);
    }
}
