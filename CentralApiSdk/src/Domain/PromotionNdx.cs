using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 新商城促销活动
    /// </summary>
    public class PromotionNdx : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public UInt64 Vchcode { set; get; }
        /// <summary>
        /// 账套Id
        /// </summary>
        public UInt64 ProfileId { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string Number { set; get; }

        /// <summary>
        /// 优惠类型 0-满赠 1-特价组合 2-单首件
        /// </summary>
        public Int32 Type { set; get; }

        /// <summary>
        /// 优惠门店
        /// </summary>
        public string Stores { set; get; }

        /// <summary>
        /// 活动编码
        /// </summary>
        public string MCode { set; get; }

        /// <summary>
        /// 赠送方式 0-仅赠送最高档 1—可赠送多档
        /// </summary>
        public int ResultType { set; get; }

        /// <summary>
        /// 最新编辑时间
        /// </summary>
        public DateTime CreateTime { set; get; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public Boolean IsStop { set; get; }

        /// <summary>
        /// 是否限制日期
        /// </summary>
        public Boolean UseDate { get; set; }

        /// <summary>
        /// 活动开始日期
        /// </summary>
        public DateTime PromoStartDate { set; get; }

        /// <summary>
        /// 活动结束日期
        /// </summary>
        public DateTime PromoEndDate { set; get; }

        /// <summary>
        /// 是否限制时间段
        /// </summary>
        public Boolean UserTime { set; get; }

        /// <summary>
        /// 活动开始时间 时间段
        /// </summary>
        public DateTime PromoStartTime { set; get; }

        /// <summary>
        /// 活动结束时间 时间段
        /// </summary>
        public DateTime PromoEndTIme { set; get; }

        /// <summary>
        /// 会员适用限制 0—不限 1—仅会员 2—非会员
        /// </summary>
        public Int32 VipuseType { get; set; }

        /// <summary>
        /// 活动日期限制  0-所有日期 1-工作日 2-双休日
        /// </summary>
        public Int32 PromoDayType { set; get; }

        /// <summary>
        /// 所有商品
        /// </summary>
        public bool AllPtype { get; set; }

        /// <summary>
        /// 所有Pos机
        /// </summary>
        public bool AllPos { get; set; }
        /// <summary>
        /// Plan products for the promotion; entries carry the same Vchcode as the promotion.
        /// </summary>
        public List<PromotionPlan>  PromPlanList { set; get; }
        /// <summary>
        /// Detail rows for the promotion; entries carry the same Vchcode as the promotion.
        /// </summary>
        public List<Promotiondly>  PromdlyList { set; get; }
    }

    /// <summary>
    /// 新商品促销活动单据-明细
    /// </summary>
    public class Promotiondly : WelreraObject
    {
        /// <summary>
        /// 商品行索引
        /// </summary>
        public UInt64 Dlyorder { set; get; }
        /// <summary>
        /// 账套Id
        /// </summary>
        public UInt64 ProifileId { get; set; }
        /// <summary>
        /// 单据Id
        /// </summary>
        public UInt64 Vchcode { set; get; }
        /// <summary>
        /// 赠品Id
        /// </summary>
        public UInt64 GiveawayId { set; get; }
        /// <summary>
        /// 赠品数量
        /// </summary>
        public Decimal GiveawayNum { get; set; }
        /// <summary>
        /// 赠送价格
        /// </summary>
        public Decimal GiveAwayPrice { set; get; }
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Num { set; get; }
        /// <summary>
        /// 优惠折扣
        /// </summary>
        public Decimal Discount { set; get; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public Decimal Total { get; set; }
        /// <summary>
        /// 摘要
        /// </summary>
        public String Summary { get; set; }
    }
    /// <summary>
    /// 方案商品
    /// </summary>
    public class PromotionPlan : WelreraObject
    {
        /// <summary>
        /// 方案Id
        /// </summary>
        public UInt64 PlanId { set; get; }
        /// <summary>
        /// 账套Id
        /// </summary>
        public UInt64 ProfileId { get; set; }
        /// <summary>
        /// 单据Id
        /// </summary>
        public UInt64 Vchcode { set; get; }
        /// <summary>
        ///  商品Id
        /// </summary>
        public UInt64 PtypeId { set; get; }
        /// <summary>
        /// 数量
        /// </summary>
        public Decimal Num { set; get; }
        /// <summary>
        /// 价格
        /// </summary>
        public Decimal Price { get; set; }
        /// <summary>
        /// 总额
        /// </summary>
        public Decimal Total { get; set; }
        /// <summary>
        /// Skuid
        /// </summary>
        public UInt64 SkuId { set; get; }
    }
}
