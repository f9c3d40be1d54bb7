/*
 * Data-only price record for one goods item and unit in one store, with retail, bargain and
 * minimum prices and a modification time.
 */
namespace CentralApiSdk.Domain
{
    using System;

    using CentralApiSdk;

    /// <summary>
    /// 门店商品实体
    /// </summary>
    public class StorePrice : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong StoreId { get; set; }

        public ulong PtypeId { get; set; }

        public int Unit { get; set; }

        public decimal RetailPrice { get; set; }

        public decimal BargainPrice { get; set; }

        /// <summary>
        /// No code here checks that MinPrice stays at or below RetailPrice.
        /// </summary>
        public decimal MinPrice { get; set; }

        public DateTime ModifiedTime { get; set; }
    }
}
