namespace CentralApiSdk.Response
{
    /// <summary>
    /// 充值响应
    /// </summary>
    public class ChargeResponse : WelreraResponse
    {
        /// <summary>
        /// 错误代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }    
    }
}
