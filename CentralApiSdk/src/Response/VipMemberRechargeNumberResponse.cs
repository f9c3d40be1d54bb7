using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 面额充值Response
    /// </summary>
    public class VipMemberRechargeNumberResponse:WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSuccess { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 卡券面额详情
        /// </summary>
        public VipNumberDetail VipNumDetail { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public string Ordercode { get; set; }

        /// <summary>
        /// 门店唯一标识为供应商的单据号
        /// </summary>
        public string ClientId { get; set; }

    }
}
