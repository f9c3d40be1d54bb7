namespace CentralApiSdk.Response
{
    /// <summary>
    /// 会员卡充值回退状态接口返回实体类
    /// </summary>
    public class RollBackRechargeResponse : WelreraResponse
    {
        /// <summary>
        /// 接口是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
    }
}
