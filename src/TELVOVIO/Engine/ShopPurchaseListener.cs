/*
 * Purchase outcome callbacks: success, cancel, or an error with a message.
 */
namespace TELVOVIO.Engine
{
    public interface ShopPurchaseListener
    {
        void OnSuccess();
        void OnCancel();
        void OnError(string errorMessage);
    }
}
