/*
 * Data objects for a receipt print job. PrintJsonModel holds one sale's totals, member and staff
 * details, payment lists and GoodsDataModel lines. Several members get non-null defaults (empty
 * strings, an empty line list, the time of construction), so they are never null unless a caller
 * assigns null.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common {
    /// <summary>
    /// One printed goods line. Its price, discount, subtotal and quantity values are stored as
    /// given, and none is computed from the others.
    /// </summary>
    public class GoodsDataModel{
        public string ID { get; set; }
        public string OrderComboID { get; set; }
        public bool IsCombo { get; set; }
        public string GoodsName { get; set; }
        public string GoodsCode { get; set; }
        public decimal GoodsNum { get; set; }
        public decimal GoodsPrice { get; set; }
        public decimal Discount { get; set; }
        public decimal JPrice { get; set; }
        public decimal SubTotal { get; set; }
        public string Prop1Name { get; set; }
        public string Prop2Name { get; set; }
        public string Prop3Name { get; set; }
        public string Brand { get; set; }
        public string Standard { get; set; }
        public string Type { get; set; }
        public decimal DecNum { get; set; }
        public bool IsGift { get; set; }
        public decimal SalePrice { get; set; }
        public string Comment { get; set; }
        public string Snno { get; set; }
    }

    public class PrintJsonModel {
        /// <summary>
        /// LstOrderPayments, UserOrderPayments, OrderCombos and pTypePropList start out null,
        /// unlike PrintDataModels.
        /// </summary>
        public List<OrderPaymentsEntity> LstOrderPayments { get; set; }

        public List<OrderPaymentsEntity> UserOrderPayments { get; set; }
        public List<OrderCombosShowEntity> OrderCombos { get; set; }
        /// <summary>
        /// Starts as an empty list, so lines can be added without creating it first. The setter
        /// replaces it, null included.
        /// </summary>
        private IList<GoodsDataModel> printDataModels = new List<GoodsDataModel>();
        public IList<GoodsDataModel> PrintDataModels {
            get {
                return printDataModels;
            }
            set {
                printDataModels = value;
            }
        }

        public List<PTypePropEntity> pTypePropList { get; set; }

        public ulong Id { get; set; }

        //销售单号
        public string LocalNumber { get; set; }
        /// <summary>
        /// The backing fields for UserName, CustomerID and UserCode start as empty strings rather
        /// than null.
        /// </summary>
        private string userName = string.Empty;
        public string UserName {
            get {
                return userName;
            }
            set {
                userName = value;
            }
        }
        private string customerID = string.Empty;
        public string CustomerID {
            get {
                return customerID;
            }
            set {
                customerID = value;
            }
        }
        private string userCode = string.Empty;
        public string UserCode {
            get {
                return userCode;
            }
            set {
                userCode = value;
            }
        }
        //本单积分
        public decimal Points { get; set; }
        //累计积分
        public decimal TotalPoints { get; set; }
        //总金额（应收金额）
        public decimal TotalPrice { get; set; }
        //总计（实收金额）
        public decimal Total { get; set; }
        //账户号
        public string Accountcode { get; set; }
        //会员余额
        public decimal VipBalance { get; set; }
        //会员卡类型
        public string VipType { get; set; }
        //折扣
        public decimal Discount { get; set; }
        /// <summary>
        /// 优惠
        /// </summary>
        public decimal Preference { get; set; }
        /// <summary>
        /// 抹零金额（结算金额-实收金额）
        /// </summary>
        public decimal SettleTotal { get; set; }
        //找赎
        public decimal ChangeMoney { get; set; }
        //开单时间
        private DateTime makeInvoiceTime = DateTime.Now;
        /// <summary>
        /// The backing field takes DateTime.Now, in local time, when the model is constructed, not
        /// when it is printed. CreateTime, by contrast, stays DateTime.MinValue until set.
        /// </summary>
        public DateTime MakeInvoiceTime {
            get {
                return makeInvoiceTime;
            }
            set {
                makeInvoiceTime = value;
            }
        }
        //制单人
        public string MakerName { get; set; }
        //营业员
        public string ETypeName { get; set; }
        //门店名称
        public string StoreName { get; set; }
        //数量
        public decimal TotalNum { get; set; }
        //消除金额
        public decimal ReducedMoney { get; set; }
        //积分兑换
        public decimal IntegralExchange { get; set; }
        //积分金额
        public decimal IntegralAmount { get; set; }
        /// <summary>
        /// OrderType is a plain int here, and nothing in this class checks its range.
        /// </summary>
        public int OrderType { get; set; }
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// The setter is internal, so only code in this assembly can assign VipcardAmount; other
        /// assemblies can only read it.
        /// </summary>
        public decimal VipcardAmount { get; internal set; }
    }
}
