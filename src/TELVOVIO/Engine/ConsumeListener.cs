/*
 * Consume outcomes: success, a failure with a response code, or an error with a message.
 */
namespace TELVOVIO.Engine
{
    public interface ConsumeListener
    {
        void OnConsumeSuccess();
        void OnConsumeFailure(BillingResponseCode responseCode);
        void OnConsumeError(string errorMessage);
    }
}
