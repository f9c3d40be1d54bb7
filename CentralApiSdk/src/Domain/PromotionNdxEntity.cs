using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 系统新增- 促销
    /// </summary>
    public class PromotionNdxEntity : WelreraObject
    {
        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 核算实体
        /// </summary>
        public ulong ProfileId { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 促销类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 应用门店
        /// </summary>
        public string Stores { get; set; }

        /// <summary>
        /// 促销员
        /// </summary>
        public string MCode { get; set; }

        /// <summary>
        /// 赠送促销结果类型
        /// </summary>
        public int ResultType { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 停用
        /// </summary>
        public bool IsStop { get; set; }

        /// <summary>
        /// 启用开始 结束日期
        /// </summary>
        public bool UseDate { get; set; }

        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime PromoStartDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime PromoEndDate { get; set; }

        /// <summary>
        /// 启用开始 结束时间
        /// </summary>
        public bool UserTime { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime PromoStartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime PromoEndTIme { get; set; }

        /// <summary>
        /// 顾客限制
        /// </summary>
        public int VipuseType { get; set; }

        /// <summary>
        /// 星期使用 0:按日期、1:按单月（1~31日）、2:按周一至周日
        /// </summary>
        public int PromoDayType { get; set; }

        /// <summary>
        /// 使用日期
        /// </summary>
        public string PromoDays { get; set; }

        /// <summary>
        /// 全部商品的
        /// </summary>
        public bool AllPtype { get; set; }

        /// <summary>
        /// 全部POS机
        /// </summary>
        public bool AllPos { get; set; }

        /// <summary>
        /// [[STRING]]
        /// </summary>
        public int Limitptypecount { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 编辑时间
        /// </summary>
        public DateTime ModifiedTime { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// 商品明细
        /// </summary>
        public List<PromotionPlanEntity> PromPlanList { get; set; }

        /// <summary>
        /// 赠品明细
        /// </summary>
        public List<PromotiondlyEntity> PromdlyList { get; set; }

        /// <summary>
        /// 应用门店
        /// </summary>
        public List<PromotionStoresEntity> StoreList { get; set; }
    }
}
