/*
 * Exposes a badge count and a command that runs the caller's callback to show orders.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    public class OrderTipViewModel : ViewModelBase
    {
        //单据查看
        public RelayCommand<object> ShowOrderCommand { get; private set; }

        private System.Action callBack = null;

        /// <summary>
        /// ctr
        /// </summary>
        /// <param name="callBack"></param>
        public OrderTipViewModel(System.Action callBack)
        {
            this.callBack = callBack;
            RegesiterCommand();

            // The count reads "9+" until a caller sets ShowCount.
            ShowCount = "9+";
        }

        /// <summary>
        /// 停泊单标识
        /// </summary>
        private string showCount;

        /// <summary>
        /// Being a string, it can hold capped text such as "9+"; each set raises PropertyChanged
        /// even when the value is unchanged.
        /// </summary>
        public string ShowCount
        {
            get
            {
                return showCount;
            }
            set
            {
                showCount = value;
                RaisePropertyChanged("ShowCount");
            }
        }

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegesiterCommand()
        {
            ShowOrderCommand = new RelayCommand<object>(arg =>
            {
                // A null callback makes the command a no-op.
                if (callBack != null)
                {
                    callBack();
                }
            });
        }
    }
}
