/*
 * Maps a per-product row of BF_PointRulePtype; PointRuleEntity.Details holds lists of this type.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_PointRulePtype")]
    public class PointRulePtypeEntity
    {
        #region reset
        /// <summary>
        /// ID must be set by the caller, because Dapper.Contrib does not expect the database to
        /// generate it.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        public string RuleId { get; set; }
        public string CompanyID { get; set; }
        public string PtypeId { get; set; }
        public decimal UsedTotal { get; set; }
        public decimal IntegralTotal { get; set; }

        #endregion
    }
}
