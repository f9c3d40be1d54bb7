/*
 * Backs the promotion-rules help view: the constructor fills LogMessage with three fixed rule
 * lines and creates the commands. OpenWebCommand first checks that the server can be reached, then
 * hands a help page address to the operating system to open. Any failure is logged and reported in
 * a message window. CloseCommand refuses to close while Handling is set.
 */
using System;
using System.Windows.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common;

namespace Welrera.Retail.CommonPage.ViewModel
{
    public class PromoExplainViewModel: SelectorBaseViewModel
    {
        #region 属性


        private string logMessage;

        #endregion

        #region Command
        /// <summary>
        /// 打开帮助网页
        /// </summary>
        public RelayCommand<object> OpenWebCommand { get; private set; }

        #endregion

        #region Built

        public PromoExplainViewModel()
        {
            // The rules are separated by CRLF, so the bound text shows one rule per line.
            LogMessage = "1、开单选择商品时自动应用促销规则\r\n2、当商品同时满足多个促销规则时，自动应用优先级最高的规则\r\n3、促销叠加选择促销规则，系统会自动算出每一个规则的促销优惠，可以让一个商品同时使用多个促销规则";
            RegisterMVVMCommand();
        }

        #region Private Method

        #endregion

        #region Public Method



        #endregion

        #region 属性

        public string LogMessage
        {
            get { return logMessage; }
            set
            {
                logMessage = value;
                this.RaisePropertyChanged("LogMessage");
            }
        }

        #endregion

        #region 注册MVVMCommand
        private void RegisterMVVMCommand()
        {
            CloseCommand = new RelayCommand<object>(args =>
            {
                if (Handling)
                {
                    TipMessageManager.ShowMessage(this.HandleString);
                }
                else DoClose();
            });
            //打开网页
            OpenWebCommand = new RelayCommand<object>(args =>
            {
                try
                {
                    // Without a server connection, the page is not opened and a tip explains why.
                    if (!Services.Core.Utils.ClientUtils.ImmediatelyServerConnected("", 5))
                    {
                        TipMessageManager.ShowMessage("电脑网络已断开，无法打开后台网页！");
                        return;
                    }

                    string url = "http://help.vendor.example/pages/viewpage.action?pageId=104038407";
                    // Process.Start with an address passes it to the shell, which opens it in the
                    // default browser; any exception it throws goes to the catch.
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception ex)
                {
                    // The error is logged, and the user is told to view the rules in the back
                    // office directly.
                    Loger.WriteErrorLog("打开后台网页的时候出现异常:", ex);
                    PopWindowHelperNew.OpenMessage("系统未能打开网页，您可以直接登陆后台查看规则细则!");
                }
            });
        }
        #endregion
        #endregion
    }
}
