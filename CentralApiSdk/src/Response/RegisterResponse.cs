namespace CentralApiSdk.Response
{
    /// <summary>
    /// 注册返回信息
    /// </summary>
    public class RegisterResponse : WelreraResponse
    {
        /// <summary>
        /// 中间支付平台生成的Token字符串
        /// </summary>
        public string accessToken { get; set; }

        /// <summary>
        /// 错误代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 支付是否成功
        /// </summary>
        public bool Success { get; set; }
    }
}
