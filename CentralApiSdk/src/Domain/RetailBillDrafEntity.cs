using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    ///  零售草稿实体类
    /// </summary>
    public class RetailBillDrafEntity : WelreraObject
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public ulong ID { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public ulong VchCode { get; set; }

        /// <summary>
        /// 单据号码
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// 核算实体编号
        /// </summary>
        public ulong ProfileID { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int VchType { get; set; }

        /// <summary>
        /// 单据日期
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public ulong StoreID { get; set; }

        /// <summary>
        /// 经手人
        /// </summary>
        public ulong EtypeID { get; set; }

        /// <summary>
        /// 来往单位
        /// </summary>
        public ulong InputNo { get; set; }

        /// <summary>
        /// 零售机号
        /// </summary>
        public ulong PosID { get; set; }

        /// <summary>
        /// 值班号
        /// </summary>
        public ulong WorkShiftID { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Total { get; set; }

        /// <summary>
        /// 会员储值折扣
        /// </summary>
        public decimal VipCardAmount { get; set; }

        /// <summary>
        /// 积分兑换金额
        /// </summary>
        public decimal IntegralAmount { get; set; }

        /// <summary>
        /// 积分兑换本次使用的积分 用于退货时查询积分抵用金额
        /// </summary>
        public decimal IntegralExchange { get; set; }

        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal SettleTotal { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal Preference { get; set; }

        /// <summary>
        /// 会员优惠
        /// </summary>
        public decimal VipDiscount { get; set; }

        /// <summary>
        /// 是否已制单 已结帐后直接保存销单
        /// </summary>
        public bool IsCreatedBill { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public ulong VipCardID { get; set; }

        /// <summary>
        /// 销单明习
        /// </summary>
        public IList<RetailBillDrafDetailEntity> Details { get; set; }

        /// <summary>
        /// 组合明细
        /// </summary>
        public IList<RetailBillDrafComboEntity> Combos { get; set; }
    }
}
