using System;

namespace Welrera.Retail.Entity.Enum
{
    /// <summary>
    /// 单据类型
    /// </summary>
    public enum VchTypes
    {
        /// <summary>
        /// 零售单
        /// </summary>
        RetailBill = 12,
        /// <summary>
        /// 零售退单
        /// </summary>
        RetailBackBill = 13,
        /// <summary>
        /// 全部
        /// </summary>
        AllBill = 0,
        /// <summary>
        /// 销售换单
        /// </summary>
        RetailChangeBill=142,
        /// <summary>
        /// 配货单
        /// </summary>
        RetailPurchaseGoods = 62,
        /// <summary>
        /// 暂存单（挂单）
        /// </summary>
        BillDraft = 999,
        /// <summary>
        /// 红冲单
        /// </summary>
        RedWay = 998,
        /// <summary>
        /// 暂存退货单（无单据使用此类型）
        /// </summary>
        DraftRefund = 997,
        /// <summary>
        /// 无单据类型
        /// </summary>
        Null = -1
    }
}
