/*
 * Drives a dialog that verifies a pickup or delivery order against the server, using a code the
 * user enters. The confirm command checks connectivity and input, then starts a background thread
 * that calls the verification service. The result is sent back to the UI thread, where the button
 * is reset and the dialog either closes after notifying the caller or shows an error and reselects
 * the input. The view must assign txtOrderNum, because both the empty-input path and the failure
 * path focus it. errMsg is written by the service call and read afterwards by the completion
 * handler.
 */
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Threading;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class OrderVerificationViewModel : ViewModelBase
    {
        #region  公有属性
        public RelayCommand<object> OrderVerificationCancelCommand { get; private set; }
        public RelayCommand<object> OrderVerificationConfirmCommand { get; private set; }
        public string TipMsg
        {
            get { return _tipMsg; }
            set
            {
                _tipMsg = value;
                RaisePropertyChanged("TipMsg");
            }
        }
        public string OrderNum
        {
            get { return _orderNum; }
            set
            {
                _orderNum = value;
                RaisePropertyChanged("OrderNum");
            }
        }
        public string VerificationBtnTxt
        {
            get { return _verificationBtnTxt; }
            set
            {
                _verificationBtnTxt = value;
                RaisePropertyChanged("VerificationBtnTxt");
            }
        }
        public bool IsEnableBtn
        {
            get { return _isEnableBtn; }
            set
            {
                _isEnableBtn = value;
                RaisePropertyChanged("IsEnableBtn");
            }
        }
        public string OrderNoticeNumber
        {
            get { return _orderNoticeNumber; }
            set
            {
                _orderNoticeNumber = value;
                RaisePropertyChanged("OrderNoticeNumber");
            }
        }

        /// <summary>
        /// Assigned by the view. It is focused, and selected on failure, whenever input needs
        /// correcting.
        /// </summary>
        public TextBox txtOrderNum = null;

        #endregion
        #region  私有属性


        private string _tipMsg;//提示信息
        private string _orderNum;//交接码
        private string _verificationBtnTxt;//确认按钮的Content
        private bool _isEnableBtn;//确认按钮能否点击
        private string _orderNoticeNumber;
        private string errMsg = string.Empty;
        private System.Action<bool> callBack = null;
        private UserControl UI = null;
        private EshopDeliverEntity esEntity = null;

        /// <summary>
        /// Typed delegate so that Dispatcher.Invoke can pass the service result to VerifyDone.
        /// </summary>
        private delegate void VerificationOrder(bool isDone);
        #endregion


        public OrderVerificationViewModel(UserControl UI, EshopDeliverEntity selectedItem, System.Action<bool> callBack)
        {
            this.callBack = callBack;
            VerificationBtnTxt = "核销(F3)";
            IsEnableBtn = true;
            this.UI = UI;
            RegisterCommand();
            this.esEntity = selectedItem;
            // The trade id sent with each verification comes from the selected entity.
            this.OrderNoticeNumber = selectedItem.TradeId;
        }
        private void RegisterCommand()
        {
            OrderVerificationCancelCommand = new RelayCommand<object>((arg) =>
            {
                PopWindowHelperNew.CloseLastWindow();
            });
            OrderVerificationConfirmCommand = new RelayCommand<object>((arg) =>
            {
                // When offline, nothing is sent and only a message appears.
                if (!ClientUtils.ServerConnected())
                {
                    TipMessageManager.ShowMessage("网店订单处理（自提/配送）在离线情况下不能使用！");
                    return;
                }
                TipMsg = string.Empty;
                EshopDeliverSendParam para = new EshopDeliverSendParam();
                //产品需求提货时 门店ID也是必须的
                para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
                para.TradeId = _orderNoticeNumber;
                para.SendType = esEntity.SendType;
                para.UserName = CurrentAuthHelper.CurrentUser.UserName;
                // Store, trade, send type and user are filled in before the code is checked. An
                // empty code stops here with a tip and focus on the input.
                if (string.IsNullOrWhiteSpace(OrderNum))
                {
                    TipMsg = "提货码不能为空！";
                    txtOrderNum.Focus();
                    return;
                }
                else
                {
                    para.QR = OrderNum;
                    VerificationOrder vo = new VerificationOrder(VerifyDone);
                    Thread threadLoading = new Thread(() =>
                    {
                        // VerifyOrders runs on the worker thread while the argument is evaluated.
                        // Only VerifyDone runs on the UI thread, receiving the returned bool.
                        this.UI.Dispatcher.Invoke(vo, this.VerifyOrders(para));

                    });
                    threadLoading.Start();

                }
            });
        }

        #region  提供的方法

        private bool VerifyOrders(EshopDeliverSendParam para)
        {
            // The button is disabled while the call runs, and VerifyDone restores its text and
            // state on both outcomes.
            VerificationBtnTxt = "核销中...";
            IsEnableBtn = false;
            OrderNoticeBiz orderNoticeBiz = new OrderNoticeBiz();
            // The out argument reassigns errMsg on every call, so VerifyDone sees the message from
            // this attempt.
            bool bl= orderNoticeBiz.OrderVerify(para, out errMsg);
            return bl;
        }

        private void VerifyDone(bool isDone)
        {
            VerificationBtnTxt = "核销(F3)";
            IsEnableBtn = true;
            if (isDone)
            {
                if (callBack != null)
                {
                    // The caller is notified before the dialog closes.
                    callBack(isDone);
                }
                PopWindowHelperNew.CloseLastWindow();
            }
            else
            {
                if (!string.IsNullOrEmpty(errMsg))
                {
                    // A message from the service takes priority over the generic failure text.
                    TipMsg = ErrorMessageUtils.FormartErrorMsg(errMsg);
                }
                else
                {
                    TipMsg = "核销失败！";
                }
                // Selecting the whole input lets the user retype the code directly.
                this.txtOrderNum.SelectAll();
                this.txtOrderNum.Focus();
            }
        }

        #endregion

    }
}
