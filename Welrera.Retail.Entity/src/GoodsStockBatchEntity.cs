/*
 * Row type for BF_GoodsStockBatch, holding the stock quantity of one product and stock type by
 * batch number, position, and optional produce and expiration dates.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_GoodsStockBatch")]
    public class GoodsStockBatchEntity
    {
        [ExplicitKey]
        public string Id { get; set; }
        public string PTypeId { get; set; }
        public string KTypeId { get; set; }
        /// <summary>
        /// Both dates are nullable, so a batch with no recorded dates stores nulls rather than a
        /// default date.
        /// </summary>
        public DateTime? ProduceDate { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string BatchNo { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }

        public string CompanyId { get; set; }
    }
}
