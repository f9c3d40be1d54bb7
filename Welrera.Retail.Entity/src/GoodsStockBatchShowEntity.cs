/*
 * Adds display fields and change notification to GoodsStockBatchEntity; only the Total setter
 * raises PropertyChanged.
 */
using System.ComponentModel;

namespace Welrera.Retail.Entity
{
    public class GoodsStockBatchShowEntity : GoodsStockBatchEntity, INotifyPropertyChanged
    {
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit1 { get; set; }
        /// <summary>
        /// 保质期天数
        /// </summary>
        public int ProtectDays { get; set; }
        /// <summary>
        /// Total holds text, so a number must be turned into a string before it is set and parsed
        /// back before any arithmetic.
        /// </summary>
        private string total;
        /// <summary>
        /// 小计
        /// </summary>
        public string Total
        {
            get { return total; }
            set { total = value; RaisePropertyChanged("Total"); }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        { 
            if(PropertyChanged != null)
            {
                // Skipped when nothing has subscribed, since the event is then null.
                PropertyChanged(this,new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
