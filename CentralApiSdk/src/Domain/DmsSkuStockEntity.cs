/*
 * Holds Qty and Total for one VGoodsId and VSkuId pair; Total is stored as given, never derived
 * from Qty.
 */
namespace CentralApiSdk.Domain
{
    public class DmsSkuStockEntity : WelreraObject
    {
        public ulong VGoodsId { get; set; }

        public ulong VSkuId { get; set; }

        public decimal Qty { get; set; }

        public decimal Total { get; set; }
    }
}
