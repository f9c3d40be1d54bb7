namespace Welrera.Retail.Entity.F2fPay
{
    /// <summary>
    /// Refund request; only one of OnlineTradeNo and OutTradeNo needs to be filled. OutRefundNo is
    /// required when one trade is refunded more than once. Amounts are carried as strings.
    /// </summary>
    public class RefundEntity
    {
        //两个单号请输入其中一个既可
        /// <summary>
        /// 支付宝交易号
        /// </summary>
        public string OnlineTradeNo { get; set; }
        /// <summary>
        /// 订单支付时传入的商户订单号
        /// </summary>
        public string OutTradeNo { get; set; }

        /// <summary>
        /// 标识一次退款请求 一个交易号多次退款时 此参数必传
        /// </summary>
        public string OutRefundNo { get; set; }

        /// <summary>
        /// 订单总金额（用于校验）
        /// </summary>
        public string TotalFee { get; set; }
        /// <summary>
        /// 退款额
        /// </summary>
        public string RefundFee { get; set; }
        /// <summary>
        /// 退款原因
        /// </summary>
        public string RefundReason { get; set; }
        /// <summary>
        /// 操作Id
        /// </summary>
        public string OperatorId { get; set; }
    }
}
