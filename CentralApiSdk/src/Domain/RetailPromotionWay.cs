/*
 * Holds one way of a promotion rule: limits on total count and total price, a message, a Discount
 * and a Preference amount.
 */
namespace CentralApiSdk.Domain
{
    public class RetailPromotionWay : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong Ruleid { get; set; }

        public int LimitTotalNum { get; set; }

        public decimal LimitTotalPrice { get; set; }

        public string Message { get; set; }

        public decimal Discount { get; set; }

        public decimal Preference { get; set; }

        public ulong Profileid { get; set; }
    }
}
