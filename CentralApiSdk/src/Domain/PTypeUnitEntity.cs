namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品单位
    /// </summary>
    public class PTypeUnitEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public int ucode { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string uname { get; set; }

        /// <summary>
        /// 单位换算系数
        /// </summary>
        public decimal urate { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 成交价
        /// </summary>
        public decimal bargainPrice { get; set; }

        /// <summary>
        /// 零售价
        /// </summary>
        public decimal retailPrice { get; set; }

        /// <summary>
        /// 低售价
        /// </summary>
        public decimal minPrice { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong ptypeid { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong profileid { get; set; }
    }
}
