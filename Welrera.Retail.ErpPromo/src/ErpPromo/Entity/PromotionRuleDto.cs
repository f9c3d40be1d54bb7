/*
 * One promotion rule as the promo classes read it: covered products, tiered ways, VIP and
 * store-wide flags, and the WayType that picks the result handler. Both list properties create an
 * empty list on first read, so callers can query them without a null check.
 */
using System;
using System.Collections.Generic;


namespace Welrera.Retail.ErpPromo.Entity
{
    public class PromotionRuleDto
    {
        /// <summary>
        /// Backing fields for the lazily created lists; they stay null until a getter or setter
        /// touches them.
        /// </summary>
        private List<PromotionPtypeDto> ptypes;
        private List<PromotionWayDto> ways;

        public ulong Id { get; set; }

        /// <summary>
        /// 活动标题 
        /// </summary>
        public string RuleName { get; set; }
        /// <summary>
        /// 活动编号
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 是否仅会员可用
        /// </summary>
        public bool IsVipMember { get; set; }

        public int RuleType { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// Cast to ErpPromoResultType to choose the result handler, so 1, 2 and 3 mean Remind,
        /// Discount and Minus.
        /// </summary>
        public int WayType { get; set; }
        /// <summary>
        /// 是否全场促销
        /// </summary>
        public bool IsAllPtype { get; set; }

        public bool CanVipDiscount { get; set; }
        /// <summary>
        /// 促销规则的优先级 值越大 优先級越高
        /// </summary>
        public int Rulesort { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// 活动能包含的商品数量
        /// </summary>
        public int LimitPtypeCount { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime? ModifyTime { get; set; }

        /// <summary>
        /// 促销中的商品列表
        /// </summary>
        public List<PromotionPtypeDto> PromotionPtypes
        {
            get
            {
                // An empty list here makes the PtypeId matching in OverNumPromo find nothing
                // rather than throw.
                if (ptypes == null)
                {
                    ptypes = new List<PromotionPtypeDto>();
                }

                return ptypes;
            }
            // Assigning null is allowed; the next get replaces it with a fresh empty list.
            set { ptypes = value; }
        }

        /// <summary>
        /// 活动演示方式
        /// </summary>
        public List<PromotionWayDto> PromotionWay
        {
            get
            {
                if (ways == null)
                {
                    ways = new List<PromotionWayDto>();
                }

                return ways;
            }
            set { ways = value; }
        }
    }
}
