/*
 * Prompts for a payment, set-payment or store password and checks it. The pay-password modes pass
 * the text to the caller's callback, where a return of 0 means rejected; store-password mode loads
 * the current store record and compares an MD5 of the input with its stored value. Errors are
 * shown through ErrorInfo and focus goes back to the box supplied by the view; success closes the
 * popup through the base DoClose. The operation kind, consumption record, company ID and store ID
 * are static, so every instance shares the values of the most recently constructed one.
 */
using System;
using Welrera.Retail.Common.Business.Entity;
using WelreraWpfCommon;
using System.Windows.Controls;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    public class InputStorePassViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// Set by the view after construction and null until then, which SetTxtFocus tolerates.
        /// </summary>
        public WelreraWaterTextBox txtBox;
        /// <summary>
        /// 公司ID
        /// </summary>
        private static string companyId;
        /// <summary>
        /// 门店ID
        /// </summary>
        private static string storeId;
        /// <summary>
        /// Static, so a second instance overwrites the mode that OkCommand of an earlier instance
        /// branches on.
        /// </summary>
        private static OperatorEventLogEnum _OperatorEventLogEnum;

        private static CustomerConsumeEntity CusConsume;
        public System.Action BackAction;
        private string errorInfo = string.Empty;
        private bool isEnabled = true;
        private string showText = "确认";

        public InputStorePassViewModel(Func<string, int> callback, OperatorEventLogEnum operatorEventLogEnum, CustomerConsumeEntity cusConsume)
        {
            // The label chosen here also drives the view, which keeps an extra input binding only
            // for the store-password label.
            if (operatorEventLogEnum == OperatorEventLogEnum.Paypassword)
                LableText = "支付密码";
            else if (operatorEventLogEnum == OperatorEventLogEnum.SetPaypassword)
            {
                LableText = "设置密码";
            }
            else
                LableText = "门店密码";


            this.callback = callback;
            _OperatorEventLogEnum = operatorEventLogEnum;
            CusConsume = cusConsume;
            // This private method hides the base one; the base constructor has already registered
            // CloseCommand, and this call replaces it.
            RegisterMVVMCommand();
            CurAuthUser userInfo = CurrentAuthHelper.CurrentUser;
            // When no user is logged in, the IDs keep whatever an earlier instance stored, or
            // null.
            if (userInfo != null)
            {
                companyId = userInfo.CompanyID;
                storeId = userInfo.StoreID;
            }
            
        }

        public RelayCommand<object> EnterOkCommand { get; private set; }
        public RelayCommand<object> SoftKeyboardInputCommand { get; private set; }


        /// <summary>
        /// 输入内容
        /// </summary>
        public string InputStr
        {
            get { return inputStr; }
            set
            {
                inputStr = value;
                RaisePropertyChanged("InputStr");
            }
        }

        /// <summary>
        /// 输入框显示标签
        /// </summary>
        public string LableText
        {
            get { return lableText; }
            set
            {
                this.lableText = value;
                RaisePropertyChanged("LableText");
            }
        }

        private Func<string, int> callback;
        private string inputStr;
        private string lableText;

        /// <summary>
        /// 设置文本控件焦点
        /// </summary>

        private void SetTxtFocus()
        {
            if (txtBox != null)
            {
                txtBox.Focus();
            }
        }
        /// <summary>
        /// 确认
        /// </summary>
        public void OkCommand()
        {
           
            if (_OperatorEventLogEnum == OperatorEventLogEnum.Paypassword)
            {
                if (string.IsNullOrEmpty(InputStr))
                {
                    ErrorInfo = "请输入支付密码";
                    SetTxtFocus();
                    return;
                }
                // The callback both validates and applies the password; a result of 0 means it was
                // refused, and any other value closes the popup.
                if (callback.Invoke(InputStr) == 0)
                {
                    ErrorInfo = "支付密码错误，请重新输入";
                    SetTxtFocus();
                    return;
                }
                this.DoClose();
            }
            else if (_OperatorEventLogEnum == OperatorEventLogEnum.SetPaypassword)
            {
                // There is no empty check here: the callback decides, and a result of 0 is shown
                // as the six-character minimum message.
                if (callback.Invoke( InputStr)==0)
                {
                    ErrorInfo = "密码最低输入6位";
                    SetTxtFocus();
                    return;
                }
                this.DoClose();
            }
            else
            {
                if (LableText == "会员支付密码")
                    if (string.IsNullOrWhiteSpace(InputStr))
                    {
                        ErrorInfo = "请输入门店密码";
                        SetTxtFocus();
                        return;

                    }
                var storeDal = new StoreDal();
                var store = storeDal.GetStoreEntity(storeId, companyId);//门店密码
                // These failures leave the button enabled and do not refocus the box.
                if (store == null)
                {
                    ErrorInfo = "没有找到相应门店信息";
                    return;
                }
                else if (string.IsNullOrEmpty(store.StorePass))
                {
                    ErrorInfo = "未设置门店密码，请到后台设置并更新";
                    return;
                }
                IsEnabled = false;
                ShowText = "正在验证，请稍候...";
                // The task only posts work back to the UI thread, so validation itself runs on the
                // UI thread; the disabled button and waiting text stay until that queued work
                // runs, after which ShowText changes to the manager-confirm text and the button is
                // enabled again.
                Task.Factory.StartNew(() =>
                {                
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        DoValidPassword(store);
                        ShowText = "店长确认";
                        IsEnabled = true;
                    });
                });

            }
        }
        /// <summary>
        /// In store-password mode the empty check happens here, so an empty input still goes
        /// through the store lookup first.
        /// </summary>
        private void DoValidPassword(StorePassEntity store)
        {
            if (string.IsNullOrEmpty(inputStr))
            {
                ErrorInfo = "请输入门店密码";
                SetTxtFocus();
                return;
            }
            // Example: input "1234" passes only if MD5Encrypt("1234") equals the StorePass string
            // exactly, including its letter case.
            if (TextOperateHelper.MD5Encrypt(inputStr) == store.StorePass)
            {
                OperatorEventLogHelper.WriteOperatoEventLog(string.Format("{0}行为,门店密码验证成功", _OperatorEventLogEnum.GetEnumDescription()), _OperatorEventLogEnum);
                // The popup is closed before the callback runs, and the callback's return value is
                // ignored in this mode.
                this.DoClose();
                callback.Invoke(InputStr);
            }
            else
            {
                ErrorInfo = "门店密码错误，请重新输入";
                SetTxtFocus();
            }
        }

        private void RegisterMVVMCommand()
        {
            SoftKeyboardInputCommand = new RelayCommand<object>((args) =>
            {
                try
                {
                    // CompanyID is read from the current user at click time; a missing user or a
                    // null config value throws inside the try and is only logged.
                    var systemConfig = SysConfigManager.GetSysConfigByName("TouchMode",CurrentAuthHelper.CurrentUser.CompanyID);

                    if (systemConfig != null)
                    {
                        // Only the exact value "1" starts the soft keyboard; any other value or a
                        // missing config does nothing.
                        if (systemConfig.ConfigValue.Equals("1"))
                        {             

                            SoftKeyboard.Instance.Start();
                        }
                    }
                }
                catch (Exception e)
                {
                    Loger.WriteErrorLog("调用软件盘失败", e);
                }

            });

            CloseCommand = new RelayCommand<object>((args) =>
            {
                // Cancelling tells the caller with an empty string before closing; a Handling flag
                // set on this instance can keep the popup open after the callback has run.
                callback.Invoke("");
                this.DoClose();
            });
            
            EnterOkCommand = new RelayCommand<object>((args) =>
            {
                // Enter and the confirm button share OkCommand.
                OkCommand();
            });

        }

        public string ErrorInfo
        {
            get { return errorInfo; }
            set
            {
                errorInfo = value;
                RaisePropertyChanged("ErrorInfo");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        public string ShowText
        {
            get { return showText; }
            set
            {
                showText = value;
                RaisePropertyChanged("ShowText");
            }
        }
    }
}
