namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品多条码
    /// </summary>
    public class PTypeUnitSkuBarcodes : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PtypeId { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong UnitSkuid { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string FullBarcode { get; set; }
    }
}
