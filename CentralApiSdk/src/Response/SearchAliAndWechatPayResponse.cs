namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询支付宝微信支付响应
    /// </summary>
    public class SearchAliAndWechatPayResponse : WelreraResponse
    {
        /// <summary>
        /// 类型
        /// </summary>
        public string ApiType { get; set; }

        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string ErrorMsg { get; set; }

        /// <summary>
        /// 错误码
        /// </summary>
        public string ErrorCode { get; set; }

        /// <summary>
        /// 交易状态
        /// </summary>
        public string TradeStatus { get; set; }

        /// <summary>
        /// 支付路径
        /// </summary>
        public string Path { get; set; }
    }
}
