/*
 * Holds stock Qty and Total per PtypeId, SkuId and KtypeId; UnitSkuInfo keeps a list of these.
 */
namespace CentralApiSdk.Domain
{
    public class GoodsStocksDetail : WelreraObject
    {
        public ulong PtypeId { get; set; }
        public ulong SkuId { get; set; }
        public ulong KtypeId { get; set; }
        public decimal Qty { get; set; }
        public decimal Total { get; set; }
    }
}
