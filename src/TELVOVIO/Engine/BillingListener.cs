/*
 * Connection callbacks, where OnConnect hands over the connected BillingService.
 */
namespace TELVOVIO.Engine
{
    public interface BillingListener
    {
        void OnConnect(BillingService billingService);
        void OnDisconnect();
    }
}
