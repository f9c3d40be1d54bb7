namespace Welrera.Retail.Common {
    /// <summary>
    /// One payment-type row for a printed report. The constructor sets the four ID strings to
    /// empty, while FullName and SalePercent start null and SaleTotal may hold no value.
    /// </summary>
    public class PrintOrderPaymentsEntity {
        public PrintOrderPaymentsEntity() {
            Id = string.Empty;
            CompanyID = string.Empty;
            OrderId = string.Empty;
            PaymentTypeID = string.Empty;
        }
        public string Id { get; set; }
        public string CompanyID { get; set; }
        public string OrderId { get; set; }
        public string PaymentTypeID { get; set; }
        public decimal Total { get; set; }
        public string FullName { get; set; }
        public decimal? SaleTotal { get; set; }
        public string SalePercent { get; set; }
    }
}
