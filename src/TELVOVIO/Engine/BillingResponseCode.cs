/*
 * Billing result codes with fixed values. No code uses 2, and only OK is 0.
 */
namespace TELVOVIO.Engine
{
    public enum BillingResponseCode
    {
        OK = 0,
        USER_CANCELED = 1,
        BILLING_UNAVAILABLE = 3,
        ITEM_UNAVAILABLE = 4,
        DEVELOPER_ERROR = 5,
        ERROR = 6,
        ALREADY_OWNED = 7,
        ITEM_NOT_OWNED = 8
    }
}
