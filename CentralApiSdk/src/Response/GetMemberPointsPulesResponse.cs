using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询等级规则Response
    /// </summary>
    public class GetMemberPointsPulesResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isSuccess { get; set; }
        /// <summary>
        /// 积分兑换优惠券总积分
        /// </summary>
        public decimal UsedIntegralTotal { get; set; }
        /// <summary>
        /// 积分兑换优惠券总额
        /// </summary>
        public decimal DeductionTotal { get; set; }
        /// <summary>
        /// 使用基础积分
        /// </summary>
        public bool UseBase { get; set; }
        /// <summary>
        /// 一比一的基础积分
        /// </summary>
        public decimal BaseIntegral { get; set; }
        /// <summary>
        /// 是否可以积分兑换
        /// </summary>
        public bool Valid { get; set; }
    }
}
