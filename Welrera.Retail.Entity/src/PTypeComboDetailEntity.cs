/*
 * Maps one BF_PTypeComboDetail row, a single line of a combo. PTypeComboEntity keeps these in its
 * Details list, which Dapper.Contrib does not write, so each detail row is saved as its own
 * entity.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 组合明细
    /// </summary>
    [Table("BF_PTypeComboDetail")]
    public class PTypeComboDetailEntity
    {
        /// <summary>
        /// Explicit key: the caller assigns this string before insert.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 组合编号
        /// </summary>
        public string ComboID { get; set; }
        public string PTypeID { get; set; }
        public string SkuID { get; set; }
        public int Unit { get; set; }
        public decimal UnitRate { get; set; }
        /// <summary>
        /// 组合数
        /// </summary>
        public decimal Qty { get; set; }
        public decimal Price { get; set; }
        public decimal Total { get; set; }
        public bool Stoped { get; set; }
        /// <summary>
        /// 是赠品
        /// </summary>
        public bool IsGift { get; set; }
    }
}
