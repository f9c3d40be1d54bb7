/*
 * Maps a BF_PromotionStores row that ties a promotion, through Vchcode, to one store. Id is a
 * caller-assigned explicit key.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 促销应用门店
    /// </summary>
    [Table("BF_PromotionStores")]
    public class PromotionStoresEntity
    {
        [ExplicitKey]
        public string Id { get; set; }
        public string CompanyID { get; set; }
        public string Vchcode { get; set; }
        public string StoreId { get; set; }
    }
}
