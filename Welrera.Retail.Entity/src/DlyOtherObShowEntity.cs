/*
 * Bindable detail row for a document line, carrying product, property, unit, quantity, price and
 * source-document fields. Only Index and CurrAssQty raise PropertyChanged when set; every other
 * property is a plain auto-property. Clone and CloneEntity give a shallow copy, so a caller can
 * change a copied row without touching the one bound to a view.
 */
using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class DlyOtherObShowEntity : INotifyPropertyChanged, ICloneable
    {
        public DlyOtherObShowEntity() 
        { 
         
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // A null event means no subscribers; skipping the call avoids a
            // NullReferenceException.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; RaisePropertyChanged("Index"); }
        } 

        public decimal AssPrice { get; set; }
        public decimal AssQty { get; set; }
        public string Brand { get; set; }
        public string BrandName { get; set; }
        public string Comment { get; set; }

        private decimal currassqty;
        public decimal CurrAssQty
        {
            get { return currassqty; }
            // Raised on every assignment, including when the value does not change.
            set { currassqty = value; RaisePropertyChanged("CurrAssQty"); }
        }
        public decimal CurrQty { get; set; }
        /// <summary>
        /// An unset Date holds DateTime.MinValue, unlike ModifiedTime, which stays null until set.
        /// </summary>
        public DateTime Date { get; set; }
        public ulong Dlyorder { get; set; }
        public string FullBarcode { get; set; }
        public DateTime? ModifiedTime { get; set; }
        public string PFullname { get; set; }
        public string Pic_Url { get; set; }
        public string PName { get; set; }
        public decimal Price { get; set; }
        public ulong Prop1 { get; set; }
        public string Prop1Name { get; set; }
        public ulong Prop2 { get; set; }
        public string Prop2Name { get; set; }
        public ulong Prop3 { get; set; }
        public string Prop3Name { get; set; }
        public bool PropEnabled { get; set; }
        public int ProtectDays { get; set; }
        public string PTypeArea { get; set; }
        public string PTypeCode { get; set; }
        public ulong PTypeId { get; set; }
        public string PTypeStandard { get; set; }
        public string PTypeType { get; set; }
        public string PTypeUnit { get; set; }
        public string PTypeWeight { get; set; }
        public decimal Qty { get; set; }
        public bool Redword { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal RetailTotal { get; set; }
        /// <summary>
        /// 基础SKU
        /// </summary>
        public ulong SkuId { get; set; }
        public int SNEnabled { get; set; }
        public ulong SourceDlyorder { get; set; }
        public ulong SourceVchcode { get; set; }
        public ulong StoreId { get; set; }
        public decimal ToAssQty { get; set; }
        public decimal ToQty { get; set; }
        public decimal Total { get; set; }
        /// <summary>
        /// 0 - 基本 1 - 数量单位 2 - 辅助单位
        /// </summary>
        public int Unit { get; set; }
        public decimal UnitRate { get; set; }
        public string Urate0 { get; set; }
        public string Urate1 { get; set; }
        public string Urate2 { get; set; }
        public ulong Vchcode { get; set; }





        public object Clone()
        {
            // Every member is a value type or a string, so the copy's values are independent; the
            // PropertyChanged delegate and IsNewAdd are copied as well, so the copy starts with
            // the original's subscribers and flag.
            return this.MemberwiseClone();
        }

        public DlyOtherObShowEntity CloneEntity()
        {
            // MemberwiseClone returns an object of the same runtime type, so this cast does not
            // yield null, and a subclass instance clones as that subclass.
            return this.Clone() as DlyOtherObShowEntity;
        }

        /// <summary>
        /// 是否新增的记录
        /// </summary>
        public bool IsNewAdd { get; set; }
    }
}
