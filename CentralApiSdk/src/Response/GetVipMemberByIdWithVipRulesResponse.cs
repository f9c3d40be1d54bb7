using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取会员卡和等级规则限制
    /// </summary>
    public class GetVipMemberByIdWithVipRulesResponse : WelreraResponse
    {
        /// <summary>
        /// 查询会员信息
        /// </summary>
        public Customer VipMemberInfo { get; set; }
        /// <summary>
        /// 查询等级规则
        /// </summary>
        public GetMemberPointsPulesResponse VipRules { get; set; }
    }
}
