namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Product sent to a barcode scale with its price and weight.
    /// </summary>
    public class BarCodeScalePtypesEntity : WelreraObject
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public ulong ID { get; set; }
        /// <summary>
        /// 租户ID
        /// </summary>
        public ulong ProfileId { get; set; }
        /// <summary>
        /// 商品流水号
        /// </summary>
        public ulong PtypeId { get; set; }
        /// <summary>
        /// 部门编码
        /// </summary>
        public string DepNo { get; set; }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string InnerCode { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>
        public string UserCode { get; set; }
        /// <summary>
        /// 商品单价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 商品重量
        /// </summary>
        public decimal Weight { get; set; }
    }
}
