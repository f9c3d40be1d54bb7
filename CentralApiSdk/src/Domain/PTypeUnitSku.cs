namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品多单位
    /// </summary>
    public class PTypeUnitSku : WelreraObject
    {
        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong ProfileId { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string FullBarcode { get; set; }

        /// <summary>
        /// 商品属性
        /// </summary>
        public string Properties { get; set; }

        /// <summary>
        /// 商品编码
        /// </summary>
        public string Xcode { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal Vipprice { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PTypeID { get; set; }

        /// <summary>
        /// 单位规格
        /// </summary>
        public ulong UnitSkuID { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuID { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public int Unit { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UName { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal URate { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal SalePrice { get; set; }

        /// <summary>
        /// 成交价
        /// </summary>
        public decimal BargainPrice { get; set; }

        /// <summary>
        /// 低售价
        /// </summary>
        public decimal MinPrice { get; set; }
    }
}
