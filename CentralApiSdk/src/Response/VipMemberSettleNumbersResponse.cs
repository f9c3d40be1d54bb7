using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 创建面额列表Response
    /// </summary>
    public class VipMemberSettleNumbersResponse : WelreraResponse
    {
        /// <summary>
        /// 网络是否成功
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// 返回信息
        /// </summary>
        public string Message { get; set; }

    }
}
