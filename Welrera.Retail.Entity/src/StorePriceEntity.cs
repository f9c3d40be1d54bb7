using Dapper.Contrib.Extensions;
using System;
namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 门店售价
    /// </summary>
    [Table("BF_StorePrice")]
    public class StorePriceEntity
    {
        #region Model
        /// <summary>
        /// 主键
        /// </summary>
        public ulong Id
        { get; set; }
        /// <summary>
        /// 门店
        /// </summary>
        public ulong StoreId
        { get; set; }
        /// <summary>
        /// 货品
        /// </summary>
        public ulong PtypeId
        { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public int Unit
        { get; set; }
        /// <summary>
        /// 零售价
        /// </summary>
        public decimal RetailPrice
        { get; set; }
        /// <summary>
        /// 优惠价
        /// </summary>

        public decimal BargainPrice
        { get; set; }
        /// <summary>
        /// 最低价
        /// </summary>
        public decimal MinPrice
        { get; set; }
        /// <summary>
        /// 公司
        /// </summary>
        public ulong CompanyId
        { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime ModifiedTime
        { get; set; }
        #endregion Model

    }
}
