namespace CentralApiSdk.Response
{
    /// <summary>
    /// 外卖配送变更运费响应
    /// </summary>
    public class EShopDeliverModifyFreightResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 外卖订单号
        /// </summary>
        public string TradeId { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
