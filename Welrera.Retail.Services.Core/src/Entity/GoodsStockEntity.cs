/*
 * Holds a goods stock record with Ptypeid and Skuid identifiers plus a decimal StockNumer and
 * StockPrice.
 */
namespace Welrera.Retail.Services.Core.Entity
{
    public class GoodsStockEntity
    {
        public string Ptypeid
        {
            get;
            set;
        }

        public string Skuid
        {
            get;
            set;
        }

        public decimal StockNumer
        {
            get;
            set;
        }

        public decimal StockPrice
        {
            get;
            set;
        }

    }
}
