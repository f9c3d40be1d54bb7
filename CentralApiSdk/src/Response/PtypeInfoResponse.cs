using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 会话检查 - response
    /// </summary>
    public class PtypeInfoResponse : WelreraResponse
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
        /// 商品信息
        /// </summary>
        public WxPTypeEntity ptypeItem { get; set; }
    }
}
