namespace CentralApiSdk.Response
{
    /// <summary>
    /// 上送交易订单 - response
    /// </summary>
    public class UpWxMinappOrderResponse : WelreraResponse
    {
        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }
        /// <summary>
        /// 交易单编号
        /// </summary>
        public string ordercode { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 会话错误类型 0代表正常结果 10代表session过期 12登录key不存在
        /// </summary>
        public int ErrorType { get; set; }
    }
}
