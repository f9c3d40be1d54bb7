namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 商品实体类
    /// </summary>
    public class ProductSkuEntity : WelreraObject
    {
        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong NumId { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// 外部执行码
        /// </summary>
        public string OuterSkuId { get; set; }

        /// <summary>
        /// 商品属性
        /// </summary>
        public string Properties { get; set; }

        /// <summary>
        /// 商品属性名称
        /// </summary>
        public string PropertiesName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public long Qty { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }
    }
}
