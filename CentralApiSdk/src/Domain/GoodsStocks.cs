/*
 * Holds stock per PtypeId and KtypeId; Total is stored, not computed from Qty and Price.
 */
namespace CentralApiSdk.Domain
{
    public class GoodsStocks : WelreraObject
    {
        public ulong PtypeId { get; set; }
        public ulong KtypeId { get; set; }
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
        public decimal Total { get; set; }
    }
}
