namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 实体类
    /// </summary>
    public class GoodsStockEntity : WelreraObject
    {
        /// <summary>
        /// 编号
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 仓库
        /// </summary>
        public ulong StoreId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public ulong PtypeId { get; set; }

        /// <summary>
        /// 执行码
        /// </summary>
        public ulong SkuId { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 可销数量
        /// </summary>
        public decimal SaleQty { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong ProfileId { get; set; }
    }
}
