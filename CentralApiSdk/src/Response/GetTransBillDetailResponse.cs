using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取调拨订单详情响应
    /// </summary>
    public class GetTransBillDetailResponse : WelreraResponse
    {
        /// <summary>
        /// 调拨单
        /// </summary>
        public TransBillEntity TransBill { get; set; }
    }
}
