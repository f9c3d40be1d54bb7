/*
 * Models one line of a sale in order entry, adding quantity, pricing, promotion, combo, serial and
 * batch state to the product record. Only Index, Count, Price, Discount, JPrice, LightTotal,
 * IsSelected and PromoName raise PropertyChanged when set. Every other property is a plain
 * auto-property, so a bound view does not refresh when one of them changes. Clone copies fields
 * one by one, so lists, the combo object and event subscribers stay shared between a line and its
 * copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 销售单商品行（开单、退货、挂单、促销与套餐计算共用）
    /// </summary>
    public class PtypeShowEntity : PtypesEntity, INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// A new line starts with one unit and its detail button hidden. Setting Count here goes
        /// through the notifying property, but no handler can be attached yet, so the event reaches
        /// no one.
        /// </summary>
        public PtypeShowEntity()
        {
            this.VisBtn = Visibility.Collapsed;
            this.Count = 1;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Public, so outside code can raise a change for any property name, for example after
        /// writing lightTotal directly.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscriber the event field is null, and this check prevents a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private int index;
        /// <summary>
        /// 行号
        /// </summary>
        public int Index
        {
            get { return index; }
            // Every setter in this class raises the change even when the new value equals the old
            // one, so each assignment triggers a view update.
            set { index = value; RaisePropertyChanged("Index"); }
        }

        /// <summary>
        /// Starts at 1 from the constructor rather than at 0.
        /// </summary>
        private decimal count;
        /// <summary>
        /// 数量
        /// </summary>
        public decimal Count
        {
            get { return count; }
            set { count = value; RaisePropertyChanged("Count"); }
        }

        private decimal price;
        /// <summary>
        /// 单价
        /// </summary>
        public decimal Price
        {
            get { return price; }
            set { price = value; RaisePropertyChanged("Price"); }
        }

        private decimal discount;
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal Discount
        {
            get { return discount; }
            set { discount = value; RaisePropertyChanged("Discount"); }
        }

        private decimal jPrice;
        /// <summary>
        /// 折后单价
        /// </summary>
        public decimal JPrice
        {
            get { return jPrice; }
            set { jPrice = value; RaisePropertyChanged("JPrice"); }
        }

        /// <summary>
        /// 小计金额；直接写这个字段不发通知
        /// </summary>
        public decimal lightTotal;
        public decimal LightTotal
        {
            get { return lightTotal; }
            set { lightTotal = value; RaisePropertyChanged("LightTotal"); }
        }

        private bool isSelected;
        /// <summary>
        /// 已选中（已参与套餐、促销计算）
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        private string promoName;
        /// <summary>
        /// 促销（套餐）名称
        /// </summary>
        public string PromoName
        {
            get { return promoName; }
            set { promoName = value; RaisePropertyChanged("PromoName"); }
        }

        /// <summary>
        /// 原单价、原折扣、原数量
        /// </summary>
        public decimal OldPrice { get; set; }
        public decimal OldDiscount { get; set; }
        public decimal OldCount { get; set; }
        /// <summary>
        /// 套餐明细的原价
        /// </summary>
        public decimal OriginPrice { get; set; }
        /// <summary>
        /// 零售金额（单价×数量）
        /// </summary>
        public decimal RetailTotal { get; set; }
        /// <summary>
        /// 参与特价的数量
        /// </summary>
        public decimal SpenPriceNum { get; set; }
        /// <summary>
        /// 原单已售数量（退货）
        /// </summary>
        public decimal SaleQty { get; set; }

        /// <summary>
        /// 商品计量单位
        /// </summary>
        public int Unit { get; set; }
        public decimal UnitRate { get; set; }
        public string SkuId { get; set; }
        public string Prop1Id { get; set; }
        public string Prop1Name { get; set; }
        public string Prop2Id { get; set; }
        public string Prop2Name { get; set; }
        public string Prop3Id { get; set; }
        public string Prop3Name { get; set; }

        /// <summary>
        /// 所属促销单或套餐编号
        /// </summary>
        public string PromoVchCode { get; set; }
        /// <summary>
        /// 促销明细行号
        /// </summary>
        public string PromoDlyOrder { get; set; }
        public bool IsPromo { get; set; }
        public bool Ispromonum { get; set; }
        public bool IsSpecialPrice { get; set; }
        /// <summary>
        /// 赠品
        /// </summary>
        public bool IsGiveaway { get; set; }
        public bool IsSatisfyGiveaway { get; set; }
        public bool IsGift { get; set; }
        /// <summary>
        /// 套餐行
        /// </summary>
        public bool IsCombos { get; set; }
        /// <summary>
        /// 套餐合并后的显示行
        /// </summary>
        public bool Merged { get; set; }
        public ComboShowEntity ComboEntity { get; set; }
        /// <summary>
        /// 拆分前各行的唯一号
        /// </summary>
        public IList<string> UniqueNoList { get; set; }
        /// <summary>
        /// Clone copies this string reference, so a cloned line keeps the same UniqueNo until
        /// something reassigns it.
        /// </summary>
        public string UniqueNo { get; set; }
        /// <summary>
        /// 正在编辑的行
        /// </summary>
        public bool IsInOperation { get; set; }
        public bool IsNewAdd { get; set; }
        /// <summary>
        /// 条码秤商品
        /// </summary>
        public bool IsBarcodeScale { get; set; }
        /// <summary>
        /// 挂单编号
        /// </summary>
        public string OrderBillId { get; set; }

        /// <summary>
        /// 序列号
        /// </summary>
        public string Snno { get; set; }
        public SnnoTypeEnum SnnoType { get; set; }
        public string MainSnno { get; set; }
        public string Sn1 { get; set; }
        public string Sn2 { get; set; }
        /// <summary>
        /// 批号、生产日期、到期日期
        /// </summary>
        public string BatchNo { get; set; }
        /// <summary>
        /// Stays null when no date is recorded.
        /// </summary>
        public DateTime? ProduceDate { get; set; }
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// 次卡项目
        /// </summary>
        public ulong NumberItemId { get; set; }
        /// <summary>
        /// 会员充值键盘：充次或充值，是否赠送
        /// </summary>
        public VIPRechargeType ReNumberOrMoney { get; set; }
        public bool IsFree { get; set; }

        public string ColorStr { get; set; }
        /// <summary>
        /// 明细按钮（套餐行显示）
        /// </summary>
        public Visibility VisBtn { get; set; }
        /// <summary>
        /// The constructor does not set this, so it starts at the enum's default value, Visible.
        /// </summary>
        public Visibility VisValue { get; set; }

        /// <summary>
        /// 浅拷贝：列表与套餐对象与原行共用
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone also copies the PropertyChanged backing field, so handlers attached
            // to this line also receive the clone's notifications.
            return this.MemberwiseClone();
        }

        public PtypeShowEntity CloneEntity()
        {
            // The as-cast cannot return null here, because MemberwiseClone keeps the runtime type,
            // and a subclass instance comes back as that subclass.
            return this.Clone() as PtypeShowEntity;
        }
    }
}
