/*
 * Represents one online-shop bill: identifiers, receiver address, payment amounts, status codes,
 * times and its detail lines in Details. EShopOrderErpEntity carries a list of these. Each
 * EshopBillEntityDetail in Details holds its own Vchcode, and nothing here ties that value to this
 * bill's VchCode.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class EshopBillEntity : WelreraObject
    {
        public int Index { get; set; }

        public ulong VchCode { get; set; }

        public ulong ProfileId { get; set; }

        public ulong KtypeId { get; set; }

        public ulong BtypeId { get; set; }

        public ulong StoreId { get; set; }

        public string TradeId { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue, unlike DeliverTime,
        /// TradeCreateTime and PayTime below, which stay null when unset.
        /// </summary>
        public DateTime LastModifyTime { get; set; }

        /// <summary>
        /// 0=初始状态 -1=无需传送 1=等待传送 2=部分处理 3=传送正常 4=传送失败
        /// </summary>
        public int SendStatus { get; set; }

        public decimal Total { get; set; }

        public decimal BuyerPayment { get; set; }

        public string CustomerReceiverAddress { get; set; }

        public string CustomerReceiverProvince { get; set; }

        public string CustomerReceiverCity { get; set; }

        public string CustomerReceiverDistrict { get; set; }

        public string CustomerReceiverCountry { get; set; }

        public string CustomerReceiver { get; set; }

        public string CustomerShopAccount { get; set; }

        public string CustomerReceiverMobile { get; set; }

        public int MallSendType { get; set; }

        public ulong EshopId { get; set; }

        public string EshopName { get; set; }

        public string BuyerMessage { get; set; }

        public string SellerMemo { get; set; }

        public string InvoiceTitle { get; set; }

        public int ProcessStatus { get; set; }

        public bool IsCod { get; set; }

        public DateTime? DeliverTime { get; set; }

        public DateTime? TradeCreateTime { get; set; }

        public DateTime? PayTime { get; set; }

        /// <summary>
        /// A string, unlike the DateTime fields around it; no parsing happens here.
        /// </summary>
        public string FetchTime { get; set; }

        public string O2oGuideName { get; set; }

        public int TradeStatus { get; set; }

        public string ErrorMsg { get; set; }

        /// <summary>
        /// Null until assigned, so callers must check before iterating.
        /// </summary>
        public List<EshopBillEntityDetail> Details { get; set; }

        /// <summary>
        /// Stored as a short, so it holds a numeric code rather than true or false.
        /// </summary>
        public short IsDeleted { get; set; }
    }
}
