using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 通过会员卡ID查询会员详情Response
    /// </summary>
    public class GetVipMemberByIdResponse : WelreraResponse
    {
        /// <summary>
        /// 会员卡
        /// </summary>
        public Customer VipMemberInfo { get; set; }
    }
}
