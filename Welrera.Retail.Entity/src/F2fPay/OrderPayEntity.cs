namespace Welrera.Retail.Entity.F2fPay
{
    /// <summary>
    /// 付款
    /// </summary>
    public class OrderPayEntity
    {
        /// <summary>
        /// 交易
        /// </summary>
        public string OutTradeNo { get; set; }
        /// <summary>
        /// 交易核算
        /// </summary>
        public string TotalAmount { get; set; }
        /// <summary>
        /// 交易信息
        /// </summary>
        public string Body { get; set; }
        /// <summary>
        /// 支付凭证
        /// </summary>
        public string AuthCode { get; set; }
        /// <summary>
        /// 交易标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public string StoreId { get; set; }
        /// <summary>
        /// 终端
        /// </summary>
        public string TerminalId { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperatorId { get; set; }
        /// <summary>
        /// 账目Id
        /// </summary>
        public string AtypeId { get; set; }
        /// <summary>
        /// 交易单号
        /// </summary>
        public string TransOrderId { get; set; }
        /// <summary>
        /// 是否是银联
        /// </summary>
        public bool IsUnionPay { get; set; }
    }
}
