namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询会员卡使用支付密码Response
    /// </summary>
    public class VipMemberPayPassWordResponse : WelreraResponse
    {
        /// <summary>
        /// 会员卡是否存在
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 预留字段(默认为false)
        /// </summary>
        public bool CheckResult { get; set; }
    }
}
