/*
 * Maps an EshopId to its EshopName under a Profileid, with its own id.
 */
namespace CentralApiSdk.Domain
{
    public class StoreEShopName : WelreraObject
    {
        public string EshopName { get; set; }

        public ulong id { get; set; }

        public ulong Profileid { get; set; }

        public ulong EshopId { get; set; }
    }
}
