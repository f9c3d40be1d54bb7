namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品多单位
    /// </summary>
    public class PTypeWxUnitSku : WelreraObject
    {
        /// <summary>
        /// 核算实体
        /// </summary>
        public string Profileid { get; set; }

        /// <summary>
        /// 记录编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Fullbarcode { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string Ptypeid { get; set; }

        /// <summary>
        /// 单位规格
        /// </summary>
        public string UniSkuid { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public string SkuId { get; set; }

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
