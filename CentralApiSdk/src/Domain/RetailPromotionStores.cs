/*
 * Links a Storeid to a promotion Ruleid within a Profileid.
 */
namespace CentralApiSdk.Domain
{
    public class RetailPromotionStores : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong Storeid { get; set; }

        public ulong Ruleid { get; set; }

        public ulong Profileid { get; set; }
    }
}
