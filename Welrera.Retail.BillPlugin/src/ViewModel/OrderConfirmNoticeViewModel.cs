/*
 * Shows a fixed notice about cash-on-delivery orders and reports the user's choice through a bool
 * callback. The constructor fills the notice text before it builds the two commands. Each command
 * calls the callback if one was given, then closes the top popup.
 */
using Welrera.Retail.Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using System.Text;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class OrderConfirmNoticeViewModel : ViewModelBase
    {
        private string noticeContent;
        public string NoticeContent
        {
            get { return noticeContent; }
            set { noticeContent = value; RaisePropertyChanged("NoticeContent"); }
        }

        public RelayCommand<object> OrderConfirmCommand { get; private set; }
        public RelayCommand<object> OrderCancelCommand { get; private set; }

        /// <summary>
        /// Optional; both commands skip it when it is null, so a notice opened without a callback
        /// still closes.
        /// </summary>
        private Action<bool> callBack = null;
        public OrderConfirmNoticeViewModel(Action<bool> callBack)
        {
            this.callBack = callBack;
            InitNoticeContent();
            RegisterMVVMCommand();
        }

        private void InitNoticeContent()
        {
            StringBuilder sbNoticeContent = new StringBuilder();
            // The notice says cash-on-delivery orders can't be collected at the POS; confirming
            // means payment was already taken so pickup can continue.
            sbNoticeContent.Append("请注意：\r\n1、POS端暂不支持货到付款订单的收款处理；\r\n2、如需收款，请到门店后台，做收款单进行收款；\r\n3、如果您已收款，请点击确认，可以继续完成自提操作。");
            // Assigned through the property so a bound view gets the change notification; the text
            // is set only once, in the constructor.
            NoticeContent = sbNoticeContent.ToString();
        }
        private void RegisterMVVMCommand()
        {
            OrderCancelCommand = new RelayCommand<object>(args =>
            {
                if (callBack != null)
                {
                    // false means cancel and true means confirm; the popup closes either way, even
                    // without a callback.
                    callBack(false);
                }
                PopWindowHelperNew.CloseLastWindow();
            });

            // Confirm works like cancel except for the value it passes, so on both paths the
            // caller's callback runs before the popup closes.
            OrderConfirmCommand = new RelayCommand<object>(args =>
            {
                if (callBack != null)
                {
                    callBack(true);
                }
                PopWindowHelperNew.CloseLastWindow();
            });
        }
    }
}
