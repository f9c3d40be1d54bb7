namespace CentralApiSdk.Response
{
    /// <summary>
    /// 当面付响应
    /// </summary>
    public class F2fPayResponse : WelreraResponse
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
        /// 查询路径
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string TransOrderId { get; set; }
    }
}
