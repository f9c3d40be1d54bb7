namespace Welrera.Retail.Common.Print
{
    /// <summary>
    /// 小票打印模板名称
    /// </summary>
    public static class PrintParameters
    {
        /// <summary>
        /// 会员储值小票
        /// </summary>
        public const string PrintRechargeReportName = "PrintRecharge";

        /// <summary>
        /// 会员次卡充值小票
        /// </summary>
        public const string PrintTimeRechargeReportName = "PrintTimeRecharge";

        /// <summary>
        /// 零售小票
        /// </summary>
        public const string ReceiptReportName = "Receipt";

        /// <summary>
        /// 退货小票
        /// </summary>
        public const string ReturnReportName = "Return";

        /// <summary>
        /// 换货小票
        /// </summary>
        public const string ChangeReportName = "Change";

        /// <summary>
        /// 交班单
        /// </summary>
        public const string PrintWorkShiftReportName = "PrintWorkShift";
    }
}
