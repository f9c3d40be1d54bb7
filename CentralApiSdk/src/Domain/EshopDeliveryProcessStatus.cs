/*
 * Three send-status filter values, implicitly numbered All 0, UnSent 1, Sent 2.
 */
namespace CentralApiSdk.Domain
{
    public enum EshopDeliveryProcessStatus
    {
        All,
        UnSent,
        Sent
    }
}
