/*
 * Row model for one card-number item, built to be bound to a view: setting Index or CastNumbers
 * raises PropertyChanged so a bound view refreshes, while every other property is a plain
 * auto-property that notifies nothing. Clone returns a shallow copy for callers that edit a row
 * apart from the one on screen.
 */
using System;
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class CardNumberInfoShowEntity : INotifyPropertyChanged,ICloneable
    {
        public CardNumberInfoShowEntity() { 
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        { 
            // With no subscribers the event field is null, so this check keeps the call from
            // throwing a NullReferenceException.
            if(PropertyChanged != null)
            {
                PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }
        }

        private int index;
        public int Index
        {
            get { return index; }
            // The event is raised on every set, even when the new value equals the old one.
            set { index = value; RaisePropertyChanged("Index"); }
        }

        public ulong SkuId { get; set; }
        public string PFullName { get; set; }
        public string Usercode { get; set; }
        public string UnitName { get; set; }
        public ulong PtypeId { get; set; }
        public string Prop1Name { get; set; }
        public string Prop2Name { get; set; }
        public decimal URate { get; set; }
        public int Unit { get; set; }

        public decimal NumberPrice { get; set; }

        public decimal NowTotal { get; set; }

        public string Pic_url { get; set; }

        public int NowNumbers { get; set; }

        private int castNumbers;
        public int CastNumbers
        {
            get { return castNumbers; }
            set { castNumbers = value; RaisePropertyChanged("CastNumbers"); }
        }

        public decimal UseTotal { get; set; }

        public ulong NumberItemId { get; set; }

        public object Clone()
        {
             // All members are value types or strings, so the copy holds its own values; the
             // PropertyChanged delegate field is copied too, so the copy starts with the
             // original's subscribers.
             return this.MemberwiseClone();
        }
    }
}
