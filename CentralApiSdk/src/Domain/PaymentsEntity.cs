namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 销售收款明细
    /// </summary>
    public class PaymentsEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong vhhcode { get; set; }

        /// <summary>
        /// 对应ACCTYPE表
        /// </summary>
        public ulong atypeid { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal total { get; set; }

        /// <summary>
        /// 门电编号
        /// </summary>
        public ulong profileid { get; set; }
    }
}
