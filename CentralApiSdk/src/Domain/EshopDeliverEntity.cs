using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Order as shown for store pickup or delivery handling.
    /// </summary>
    public class EshopDeliverEntity : WelreraObject
    {
        /// <summary>
        /// 次序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string TradeId { get; set; }

        /// <summary>
        /// 收件人联系电话
        /// </summary>
        public string CustomerReceiverPhone { get; set; }

        /// <summary>
        /// 收件地址
        /// </summary>
        public string CustomerReceiverAddress { get; set; }

        /// <summary>
        /// 发送类型（0：发货；1：门店自提；3：百货发货）
        /// </summary>
        public int SendType { get; set; }

        /// <summary>
        /// 当前订单状态（0：未审核；1：已审核;2：已导入；-1：审核失败）
        /// </summary>
        public int OrderStatus { get; set; }

        /// <summary>
        /// 处理状态（0：未处理 10：已处理全部订单 11：已处理部分订单 20：订单全部失败 21：订中部分失败）
        /// </summary>
        public EshopDeliveryProcessStatus ProcessStatus { get; set; }

        /// <summary>
        /// 卖家备注信息
        /// </summary>
        public string SellerMemo { get; set; }

        /// <summary>
        /// 订单创建时间
        /// </summary>
        public DateTime? TradeCreateTime { get; set; }

        /// <summary>
        /// 发票抬头
        /// </summary>
        public string InvoiceTitle { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public IList<EshopDeliverDetailEntity> Details { get; set; }

        /// <summary>
        /// ERP 流水号(实际上类型应该是 ulong ,但为方便前端使用，这里用 string)
        /// </summary>
        public string Vchcode { get; set; }

        /// <summary>
        /// 出货状态（0：未处理 1：已处理部分订单 2：已处理完订单 3：所有订单处理失败）
        /// </summary>
        public int SellerFlag { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public DateTime? PayTime { get; set; }

        /// <summary>
        /// 买家昵称
        /// </summary>
        public string BuyerName { get; set; }

        /// <summary>
        /// 订单完成时间
        /// </summary>
        public DateTime? DeliverTime { get; set; }

        /// <summary>
        /// 是否货到付款
        /// </summary>
        public bool IsCod { get; set; }

        /// <summary>
        /// 买家应付金额
        /// </summary>
        public decimal BuyerPayment { get; set; }
    }
}
