using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// PTypeUnitSku
    /// </summary>
    [Table("BF_PTypeUnitSku")]
    public class PTypeUnitSkuEntity
    {
        #region Model
        /// <summary>
        /// Id
        /// </summary>
        [ExplicitKey]
        public string Id
        { get; set; }
        /// <summary>
        /// CompanyID
        /// </summary>
        public string CompanyID
        { get; set; }
        /// <summary>
        /// PTypeID
        /// </summary>
        public string PTypeID
        { get; set; }
        /// <summary>
        /// SkuID
        /// </summary>
        public string SkuID
        { get; set; }
        /// <summary>
        /// Barcode
        /// </summary>
        public string Barcode
        { get; set; }
        /// <summary>
        /// Unit
        /// </summary>
        public int Unit
        { get; set; }
        /// <summary>
        /// UName
        /// </summary>
        public string UName
        { get; set; }
        /// <summary>
        /// URate
        /// </summary>
        public decimal URate
        { get; set; }
        /// <summary>
        /// SalePrice
        /// </summary>
        public decimal SalePrice
        { get; set; }
        /// <summary>
        /// BargainPrice
        /// </summary>
        public decimal BargainPrice
        { get; set; }
        /// <summary>
        /// MinPrice
        /// </summary>
        public decimal MinPrice
        { get; set; }
        /// <summary>
        /// Vipprice
        /// </summary>
        public decimal Vipprice
        { get; set; }
        #endregion Model

    }
}
