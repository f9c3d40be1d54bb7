namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Lowercase names are written as they stand when serialized, while reading matches
    /// case-insensitively. The three barcodes are separate fields, and qty is decimal.
    /// </summary>
    public class StoreGoodsStockModel : WelreraObject
    {
        public ulong goodsid { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string goodscode { get; set; }

        /// <summary>
        /// 全名
        /// </summary>
        public string goodsfullname { get; set; }

        /// <summary>
        /// 简称
        /// </summary>
        public string goodsshortname { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string standard { get; set; }

        /// <summary>
        /// 型号
        /// </summary>
        public string model { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string area { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unitname { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string brandname { get; set; }

        public string prop1 { get; set; }

        /// <summary>
        /// 属性2
        /// </summary>
        public string prop2 { get; set; }

        public string barcode { get; set; }

        public string barcode2 { get; set; }

        public string barcode3 { get; set; }
        public ulong storeId { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storename { get; set; }

        public decimal qty { get; set; }
    }
}
