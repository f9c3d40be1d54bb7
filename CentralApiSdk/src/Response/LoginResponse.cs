namespace CentralApiSdk.Response
{
    /// <summary>
    /// 登录响应
    /// </summary>
    public class LoginResponse : WelreraResponse
    {
        /// <summary>
        /// 授权码
        /// </summary>
        public string AuthCode { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsMessage { get; set; }
    }
}
