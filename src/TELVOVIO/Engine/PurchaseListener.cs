/*
 * Purchase callbacks that keep cancel apart from failure codes and error messages; success passes
 * the Purchase.
 */
namespace TELVOVIO.Engine
{
    public interface PurchaseListener
    {
        void OnPurchaseSuccess(Purchase purchase);
        void OnPurchaseCancel();
        void OnPurchaseFailure(BillingResponseCode responseCode);
        void OnPurchaseError(string errorMessage);
    }
}
