/*
 * Row type for the BF_BarCodeScalePtypes table, used through Dapper.Contrib, that holds a
 * company's codes, price and weight for one product.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_BarCodeScalePtypes")]
    public class BarCodeScalePtypesEntity
    {
        /// <summary>
        /// ExplicitKey means Dapper.Contrib inserts the ID the caller assigns and does not expect
        /// the database to generate it.
        /// </summary>
        [ExplicitKey]
        public UInt64 ID { get; set; }
        public string CompanyId { get; set; }
        public UInt64 PtypeId { get; set; }
        public string DepNo { get; set; }
        public string InnerCode { get; set; }
        public string UserCode { get; set; }
        public decimal Price { get; set; }
        public decimal Weight { get; set; }

    }
}
