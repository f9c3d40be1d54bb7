/*
 * Adds display fields for order entry to a promotion rule. Only Selected raises PropertyChanged,
 * so bindings refresh for that property alone.
 */
using System.ComponentModel;

namespace Welrera.Retail.Entity.ErpPromo
{
    /// <summary>
    /// 开单使用的促销规则
    /// </summary>
    public class RetailPromotionRuleShowEntity : RetailPromotionRule, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Comment { get; set; }
        /// <summary>
        /// 促销类型名称
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 本单可优惠金额
        /// </summary>
        public decimal PromoPreference { get; set; }

        private bool selected;
        /// <summary>
        /// 已选用
        /// </summary>
        public bool Selected
        {
            get { return selected; }
            // Raises the event on every set, even when the value is unchanged.
            set { selected = value; RaisePropertyChanged("Selected"); }
        }
    }
}
