namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取商品库存响应
    /// </summary>
    public class GoodStockResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Successed { get; set; }

        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal StockNum { get; set; }

        /// <summary>
        /// 库存成本价
        /// </summary>
        public decimal StockPrice { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
