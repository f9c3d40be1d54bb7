/*
 * Data shapes for an order with no logic of their own. Order carries totals, member and points
 * figures and three child lists. OrderDetail lines hold an OrderComboID of the same type as
 * OrderCombo.OrderComboID. OrderPayment rows give an amount per payment type. Any agreement
 * between Total, SettleTotal and the payment totals is left to whoever fills these objects.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    public class Order : WelreraObject
    {
        public String LocalNumber { set; get; }
        public ulong StoreId { set; get; }
        public ulong POSID { set; get; }
        public ulong WorkID { set; get; }
        public ulong CreatorID { set; get; }
        public ulong ETypeID { set; get; }
        public ulong VipMemberID { set; get; }
        /// <summary>
        /// Money and quantity fields are decimal, so sums keep exact decimal digits: 0.1 + 0.2
        /// gives exactly 0.3.
        /// </summary>
        public decimal Total { set; get; }
        public decimal SettleTotal { set; get; }
        public decimal Preference { set; get; }
        public decimal Discount { set; get; }
        public Int32 OrderType { set; get; }
        public decimal integralExchange { set; get; }
        public decimal integralAmount { set; get; }
        public decimal bonusPoints { set; get; }
        public decimal VipcardAmount { set; get; }
        public string VipmemberName { set; get; }
        public string vipCardNo { set; get; }
        public decimal VipDiscount { set; get; }
        /// <summary>
        /// The three lists have no initializer and start null, so code reading them must check for
        /// null before iterating.
        /// </summary>
        public IList<OrderDetail> OrderDetails { set; get; }
        public IList<OrderCombo> OrderCombos { set; get; }
        public IList<OrderPayment> OrderPayments { set; get; }
        /// <summary>
        /// CreateTime is a non-nullable DateTime, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { set; get; }
        public decimal tiny { get; set; }
        public bool IsNumberCard { get; set; }
        public bool IsRefund { get; set; }
        public string WxUserCode { get; set; }
    }

    public class OrderCombo : WelreraObject
    {
        public ulong OrderComboID { set; get; }
        public ulong ComboID { set; get; }
        public decimal Qty { set; get; }
        public decimal Price { set; get; }
        public decimal Discount { set; get; }
        public decimal Total { set; get; }
        public decimal DpTotal { get; set; }
        /// <summary>
        /// OrderID is a string, unlike the ulong ids used elsewhere in these classes.
        /// </summary>
        public string OrderID { set; get; }
    }

    public class OrderDetail : WelreraObject
    {
        public ulong Prop3 { get; set; }
        public ulong Prop2 { get; set; }
        public ulong Prop1 { get; set; }
        public string PTypeName { set; get; }
        public decimal DpTotal { get; set; }
        public ulong PTypeID { set; get; }
        public ulong SkuID { set; get; }
        public Int32 Unit { set; get; }
        public decimal URate { set; get; }
        public decimal Qty { set; get; }
        public decimal Price { set; get; }
        public decimal DisPrice { set; get; }
        public decimal Discount { set; get; }
        public decimal Total { set; get; }
        public bool IsGift { set; get; }
        public bool IsCombo { set; get; }
        /// <summary>
        /// No reference property joins a line to its combo, so this ulong value is the only field
        /// here that can match an OrderCombo.OrderComboID.
        /// </summary>
        public ulong OrderComboID { set; get; }
        /// <summary>
        /// SnEnabled is an int rather than a bool, so values other than 0 and 1 pass through as
        /// they are.
        /// </summary>
        public int SnEnabled { set; get; }
        public string Snno { set; get; }
        /// <summary>
        /// Nullable, so a line with no production or expiration date carries null instead of
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? Producedate { set; get; }
        public DateTime? ExpirationDate { set; get; }
        public string Batchno { set; get; }
        public ulong KtypeId { set; get; }
        public string Comment { set; get; }
        public string Brand { set; get; }
        public string Pic_url { set; get; }
        public ulong UnitSkuid { set; get; }
    }

    public class OrderPayment : WelreraObject
    {
        public ulong PaymentTypeID { set; get; }
        public decimal Total { set; get; }
        public String Accountcode { set; get; }
        public String PaymentName { set; get; }
    }
}
