namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品执行码条码
    /// </summary>
    public class PTypeUnitSkuEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 商品规格
        /// </summary>
        public ulong skuid { get; set; }

        /// <summary>
        /// 计量单位
        /// </summary>
        public int unit { get; set; }

        /// <summary>
        /// 带规格属性的条码
        /// </summary>
        public string fullbarcode { get; set; }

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
