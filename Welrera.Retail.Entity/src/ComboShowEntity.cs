/*
 * Display model for a combo with its detail lines. Count and Discount raise PropertyChanged when
 * set, so bound views refresh; all other properties are plain auto-properties. The constructor
 * creates two separate empty detail lists and sets Count to 1, so a new combo starts as one unit
 * with no details.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class ComboShowEntity : INotifyPropertyChanged   
    {
        public ComboShowEntity()
        {
            // Both lists are created up front so callers can Add without a null check; they are
            // distinct instances, so filling one leaves the other empty.
            PTypeComboDetailEntities = new List<PtypeShowEntity>();
            OriginalPTypeComboDetailEntities = new List<PtypeShowEntity>();
            // This goes through the Count setter, but no handler can be attached yet inside the
            // constructor, so no notification fires.
            Count = 1;

        }
        /// <summary>
        /// 套餐Id
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// 1-基本套餐 2-选配套餐
        /// </summary>
        public int ComboType { get; set; }
        /// <summary>
        /// 套餐的总价
        /// </summary>
        public decimal Price { get; set; }
        /// <summary>
        /// 打印时，是否打印套餐下的商品
        /// </summary>
        public bool IsPrintName { get; set; }

        public decimal Total { get; set; }

        public string PromoName { get; set; }

        public string MCode { get; set; }

        public int DetailCount { get; set; }

        /// <summary>
        /// Count is decimal, so fractional counts are stored as given.
        /// </summary>
        private decimal count;
        public decimal Count {
            get { return count; }
            set { count = value; RaisePropertyChanged("Count"); }
        }

        private decimal discount;
        public decimal Discount
        {
            get { return discount; }
            set { discount = value; RaisePropertyChanged("Discount"); }
        }

        /// <summary>
        /// 套餐类型字符串
        /// </summary>
        public string ComboTypeStr { get; set; }

        /// <summary>
        /// The setter is public, so a caller can replace the list or set it to null after
        /// construction.
        /// </summary>
        public IList<PtypeShowEntity> PTypeComboDetailEntities
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as its own list; it changes only when code adds to it or replaces it, not when
        /// PTypeComboDetailEntities changes.
        /// </summary>
        public IList<PtypeShowEntity> OriginalPTypeComboDetailEntities
        {
            get;
            set;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            // The null check covers the case where nothing has subscribed yet.
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
