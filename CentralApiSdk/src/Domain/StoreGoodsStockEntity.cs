/*
 * Data-only stock row for one goods item in one store. It combines ids, a decimal quantity, and
 * descriptive text such as name, codes, brand and three property values.
 */
namespace CentralApiSdk.Domain
{
    using System;

    /// <summary>
    /// 库存汇总实体
    /// </summary>
    public class StoreGoodsStockEntity : WelreraObject
    {
        public ulong Id { get; set; }

        public ulong StoreId { get; set; }

        public ulong PtypeId { get; set; }

        public ulong SkuId { get; set; }

        /// <summary>
        /// Decimal, so fractional quantities are kept.
        /// </summary>
        public decimal SaleQty { get; set; }

        public string FullName { get; set; }

        public string UserCode { get; set; }

        public string BarCode { get; set; }

        public string Standard { get; set; }

        public string Type { get; set; }

        public string Brand { get; set; }

        public string Prop1_value { get; set; }

        public string Prop2_value { get; set; }

        public string Prop3_value { get; set; }

        public string StoreName { get; set; }

        public string UnitName { get; set; }
    }

}
