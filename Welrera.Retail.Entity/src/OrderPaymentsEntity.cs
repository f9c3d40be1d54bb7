using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 支付方式
    /// </summary>
    [TableAttribute("BF_OrderPayments")]
    public class OrderPaymentsEntity
    {
        /// <summary>
        /// Keys start empty rather than null. FullName, SaleTotal and SalePercent are Write(false),
        /// so Dapper.Contrib never writes them.
        /// </summary>
        public OrderPaymentsEntity()
        {
            // Id is an ExplicitKey, so Dapper.Contrib inserts it as given and never generates one;
            // the caller supplies it.
            this.Id = string.Empty;
            this.CompanyID = string.Empty;
            this.OrderId = string.Empty;
            this.PaymentTypeID = string.Empty;
        }

        /// <summary>
        /// 订单Id
        /// </summary>
        [ExplicitKey]
        public string Id { get; set; }
        /// <summary>
        /// 租户Id
        /// </summary>
        public string CompanyID { get; set; }
        /// <summary>
        /// 订单Id
        /// </summary>
        public string OrderId { get; set; }
        /// <summary>
        /// 支付方式Id
        /// </summary>
        public string PaymentTypeID { get; set; }
        /// <summary>
        /// 应收合计
        /// </summary>
        public decimal Total { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        [Write(false)]
        public string FullName { get; set; }
        /// <summary>
        /// 支付总额
        /// </summary>
        [Write(false)]
        public decimal? SaleTotal { get; set; }
        /// <summary>
        /// 支付占比
        /// </summary>
        [Write(false)]
        public string SalePercent { get; set; }



        /// <summary>
        /// 借贷科目
        /// </summary>
        public string AccountCode { get; set; }
    }
}
