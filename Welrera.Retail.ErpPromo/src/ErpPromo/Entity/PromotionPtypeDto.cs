namespace Welrera.Retail.ErpPromo.Entity
{
    /// <summary>
    /// 促销ERP 品种dto
    /// </summary>
    public class PromotionPtypeDto
    {
        public ulong Id { get; set; }

        /// <summary>
        /// Promotion.id
        /// 所在的活动编号
        /// </summary>
        public ulong RuleId { get; set; }
        /// <summary>
        /// Ptype.id
        /// 所在的品种编号
        /// </summary>
        public ulong PtypeId { get; set; }
        /// <summary>
        /// 活动折扣价值
        /// </summary>
        public decimal OptimalPrice { get; set; }

    }
}
