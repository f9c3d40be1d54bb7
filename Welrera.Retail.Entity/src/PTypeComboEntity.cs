/*
 * Maps a BF_PTypeCombo row for Dapper.Contrib and also carries its detail lines in memory. ID is
 * an explicit key the caller supplies. Details is marked Write(false), so Insert and Update leave
 * it out, and the lines must be saved through PTypeComboDetailEntity on their own.
 */
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 组合（套餐）
    /// </summary>
    [Table("BF_PTypeCombo")]
    public class PTypeComboEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public string ComboCode { get; set; }
        public string ComboName { get; set; }
        /// <summary>
        /// 1-基本套餐 2-选配套餐
        /// </summary>
        public int ComboType { get; set; }
        public string Comment { get; set; }
        public bool Deleted { get; set; }
        public bool Stoped { get; set; }
        /// <summary>
        /// 打印时是否打印套餐下的商品
        /// </summary>
        public bool IsPrintName { get; set; }
        /// <summary>
        /// 组合价
        /// </summary>
        public decimal TotalPrice { get; set; }
        public decimal Volume { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// Nullable, so a row whose column holds NULL still maps without error.
        /// </summary>
        public DateTime? ModifiedTime { get; set; }
        /// <summary>
        /// 组合明细，存于BF_PTypeComboDetail
        /// </summary>
        [Write(false)]
        public List<PTypeComboDetailEntity> Details { get; set; }
    }
}
