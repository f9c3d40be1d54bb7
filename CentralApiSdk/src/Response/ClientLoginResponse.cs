namespace CentralApiSdk.Response
{
    /// <summary>
    /// 登录门店 - response
    /// </summary>
    public class ClientLoginResponse : WelreraResponse
    {
        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string SubErrMsg { get; set; }
        /// <summary>
        /// mobile服务中心微信UnionId
        /// </summary>
        public string unionid { get; set; }
        /// <summary>
        /// openapi请求结果
        /// </summary>
        public string wxerrcode { get; set; }
        /// <summary>
        /// openapi请求结果描述
        /// </summary>
        public string wxerrMsg { get; set; }
        /// <summary>
        /// session
        /// </summary>
        public string SessionMap { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string StoreName { get; set; }
    }
}
