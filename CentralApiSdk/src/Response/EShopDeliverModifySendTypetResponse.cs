namespace CentralApiSdk.Response
{
    /// <summary>
    ///外卖配送变更配送方式响应
    /// </summary>
    public class EShopDeliverModifySendTypetResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 单据id，
        /// </summary>
        public string TradeId { get; set; }

        /// <summary>
        /// 异常消息
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
