/*
 * Data-only price record keyed by company, store, goods item and unit, holding five VIP price
 * tiers as separate decimals plus a modification time.
 */
namespace CentralApiSdk.Domain
{
    using System;

    /// <summary>
    /// 店铺级别会员价格
    /// </summary>
    public class VipPriceEntity : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong CompanyId { get; set; }

        public ulong PtypeId { get; set; }

        public int Unit { get; set; }

        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// The tiers are fixed fields, so adding a sixth needs a new property.
        /// </summary>
        public decimal FirstVipPrice { get; set; }

        public decimal SecondVipPrice { get; set; }

        public decimal ThirdVipPrice { get; set; }

        public decimal FourthVipPrice { get; set; }

        public decimal FifthVipPrice { get; set; }

        public ulong StoreId { get; set; }
    }
}
