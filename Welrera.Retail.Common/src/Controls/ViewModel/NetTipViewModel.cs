/*
 * Backs a dismissable network tip: it shows a message and, when acknowledged, removes the top
 * overlay from the given canvas and then reports true to the caller.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    public class NetTipViewModel : ViewModelBase
    {
        public RelayCommand<object> KnowCommand { get; private set; }

        private string tipMsg;

        public string TipMsg
        {
            get
            {
                return tipMsg;
            }
            set
            {
                tipMsg = value;
                RaisePropertyChanged("TipMsg");
            }
        }

        /// <summary>
        /// Invoked only with true, after the overlay is removed; null means no one is notified.
        /// </summary>
        public Action<bool> confirmCall = null;

        /// <summary>
        /// 遮住画布
        /// </summary>
        private Canvas canva = null;

        public NetTipViewModel(Canvas canva, string msg, Action<bool> action)
        {
            this.canva = canva;
            TipMsg = msg;
            confirmCall = action;
            RegisterMVVMCommand();
        }

        private void RegisterMVVMCommand()
        {
            KnowCommand = new RelayCommand<object>(arg =>
            {
                if (canva != null)
                {
                    var count = canva.Children.Count;
                    // Only the last child is removed, and only when more than one exists, so the
                    // canvas's first child is never taken away; with children [main, mask] the
                    // mask at index 1 goes.
                    if (count > 1)
                    {
                        //移除遮罩层
                        canva.Children.RemoveAt(count - 1);
                    }
                }

                if (confirmCall != null)
                {
                    confirmCall.Invoke(true);
                }
            });
        }
    }
}
