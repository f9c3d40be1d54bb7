namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 支付类型绑定的中间实体
    /// </summary>
    public class ATypeF2FPay : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 支付类型id
        /// </summary>
        public ulong atypeid { set; get; }

        /// <summary>
        /// 机构值
        /// </summary>
        public string tenantValue { set; get; }

        /// <summary>
        /// 商户名称
        /// </summary>
        public string tenantName { set; get; }

        /// <summary>
        /// 支付账套id
        /// </summary>
        public ulong CentralProfileId { get; set; }
    }
}
