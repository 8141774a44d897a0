/*
 * Disposable shop that starts a purchase by product id and reports the outcome through a
 * ShopPurchaseListener.
 */
using System;

namespace TELVOVIO.Engine
{
    public interface Shop : IDisposable
    {
        void StartPurchase(string productId, ShopPurchaseListener shopPurchaseListener);
    }
}
