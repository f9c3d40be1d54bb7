using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;


namespace Welrera.Retail.Entity.ErpPromo
{
    /// <summary>
    /// 门店零售促销规则
    /// </summary>
    [Table("BF_RetailPromotionRule")]
    public class RetailPromotionRule
    {
        /// <summary>
        /// Backing fields for the three lazily created lists below.
        /// </summary>
        private List<RetailPromotionPtype> ptypes;

        private List<RetailPromotionWay> ways;

        private List<RetailPromotionStores> stores;


        /// <summary>
        /// Explicit key: Id must be supplied before insert.
        /// </summary>
        [ExplicitKey]
        public UInt64 Id { get; set; }

        /// <summary>
        /// 规则名
        /// </summary>
        public string RuleName { get; set; }

        /// <summary>
        /// 规则编号
        /// </summary>
        public string UserCode { get; set; }

        /// <summary>
        /// 是否会员
        /// </summary>
        public bool IsVipMember { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }


        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Stopped rules are kept but should not apply.
        /// </summary>
        public bool IsStop { get; set; }

        /// <summary>
        /// 规则类型
        /// <para>1=满赠 2换购</para>
        /// </summary>
        public int RuleType { get; set; }

        /// <summary>
        /// 方案类型 1=满1 2=满多 3=组合
        /// </summary>
        public int WayType { get; set; }

        /// <summary>
        /// 是否是全部货品
        /// </summary>
        public bool IsAllPtype { get; set; }

        /// <summary>
        /// 制单人
        /// </summary>
        public UInt64 InputNo { get; set; }

        /// <summary>
        /// Company that owns the rule.
        /// </summary>
        public UInt64 CompanyId { get; set; }

        /// <summary>
        /// Modify and create times are nullable, so rows without them still load.
        /// </summary>
        public Nullable<DateTime> ModifyTime { get; set; }

        public Nullable<DateTime> CreateTime { get; set; }
        /// <summary>
        /// 会员是否可享受折扣
        /// </summary>
        public bool CanVipDiscount { get; set; }
        /// <summary>
        /// 规则业务类型
        /// <para>0:活动 1：换购  2：满赠 3：限时优惠</para>
        /// </summary>
        public int RuleBusiness { get; set; }
        /// <summary>
        /// 可以参与活动的星期
        /// <para>长度：7位 如1111111 代表每天都可参与 1=可以参加 0=不可参加</para>
        /// </summary>
        public string Promodays { get; set; }
        /// <summary>
        /// 规则排序
        /// </summary>
        public int Rulesort { get; set; }
        /// <summary>
        /// 限制参加换购类型中货品的数量
        /// </summary>
        public int LimitPtypeCount { get; set; }




        /// <summary>
        /// 关联货品
        /// </summary>
        [Write(false)]
        public List<RetailPromotionPtype> PromotionPtypes
        {

            // The getter never returns null: on first read it creates an empty list, so callers
            // can add items without a null check.
            get
            {
                if (ptypes == null)
                {
                    ptypes = new List<RetailPromotionPtype>();
                }
                return ptypes;
            }
            // The setter accepts null; the next read then replaces it with a new empty list.
            set { ptypes = value; }
        }

        /// <summary>
        /// 关联方案
        /// </summary>
        [Write(false)]
        public List<RetailPromotionWay> PromotionWay
        {
            // Same lazy empty-list rule as PromotionPtypes.
            get
            {

                if (ways == null)
                {
                    ways = new List<RetailPromotionWay>();
                }
                return ways;
            }
            set { ways = value; }
        }

        /// <summary>
        /// 关联门店
        /// </summary>
        [Write(false)]
        public List<RetailPromotionStores> PromotionStores
        {
            // Same lazy empty-list rule; Write(false) keeps these lists out of the rule's own row.
            get
            {
                if (stores == null)
                {
                    stores = new List<RetailPromotionStores>();
                }

                return stores;
            }
            set { stores = value; }
        }


    }
}
