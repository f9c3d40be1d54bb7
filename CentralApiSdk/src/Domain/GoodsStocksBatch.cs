/*
 * Holds batch-level stock for a PtypeId and KtypeId: batch number, position, quantity, total,
 * KFullName and optional produce and expiration dates.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class GoodsStocksBatch: WelreraObject
    {

        public ulong PtypeId { get; set; }
        public ulong KtypeId { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? ProduceDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string BatchNo { get; set; }
        public string Position { get; set; }
        public decimal Qty { get; set; }
        public decimal Total { get; set; }
        public string KFullName { get; set; }
    }
}
