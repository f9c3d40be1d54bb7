namespace Welrera.Retail.Entity.F2fPay
{
    /// <summary>
    /// 查询订单
    /// </summary>
    public class OrderQueryEntity
    {
        /// <summary>
        /// 支付宝交易号
        /// </summary>
        public string OnlineTradeNo { get; set; }
        /// <summary>
        /// 交易编号
        /// </summary>
        public string OutTradeNo { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorId { get; set; }
        /// <summary>
        /// 账目Id
        /// </summary>
        public string AtypeId { get; set; }
    }
}
