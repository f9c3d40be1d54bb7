/*
 * Maps one extra barcode of a product in BF_PtypeUnitSkuBarcodes. Id is a caller-assigned string
 * key, while UnitSkuId is an unsigned 64-bit number.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 商品多条码
    /// </summary>
    [Table("BF_PtypeUnitSkuBarcodes")]
    public class PtypeUnitSkuBarcodesEntity
    {
        [ExplicitKey]
        public string Id { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 执行码
        /// </summary>
        public ulong UnitSkuId { get; set; }
        public string FullBarcode { get; set; }
    }
}
