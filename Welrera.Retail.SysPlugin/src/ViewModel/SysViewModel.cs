/*
 * Drives the system settings screen. Each settings entry is shown or hidden by the current user's
 * permissions, and the data-fix entry by whether the database reports error data. The web command
 * opens the back-office page in a browser, passing the current user's company name, user name and
 * stored password as query parameters. The constructor registers the commands and then computes
 * every visibility once; RefreshShow is public and recomputes them all when called again.
 */
using Welrera.Retail.SysPlugin.DB;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    using System.Web;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Helper;
    using Welrera.Retail.Common.Message;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using System.Windows;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Services.Core.Utils;
    using Welrera.Retail.SysPlugin.Model;
    using System.Diagnostics;
    public class SysViewModel : ViewModelBase, ICheckPrintWindow
    {
        /// <summary>
        /// Plain flag with change notification; nothing in this class sets it.
        /// </summary>
        private bool isOpenPrintWindow;
        private Visibility shortcutConfigVisibility;
        private Visibility screenConfigVisibility;
        private Visibility printConfigVisibility;
        private Visibility storeChangeConfigVisibility;
        private Visibility clientSystemRebuildVisibility;
        private Visibility datavisibility;

        public RelayCommand<object> CheckCommand
        {
            get;
            private set;
        }
        
        public RelayCommand OpenWebCommand
        {
            get;
            private set;
        }

        public bool IsOpenPrintWindow
        {
            get
            {
                return this.isOpenPrintWindow;
            }
            set
            {
                this.isOpenPrintWindow = value;
                RaisePropertyChanged("IsOpenPrintWindow");
            }
        }

        public SysViewModel()
        {
            this.RegisterCommand();
            RefreshShow();
        }

        public void RefreshShow()
        {
            // Each entry checks one fixed permission id for the signed-in user and company. A
            // denied check gives Collapsed, which removes the control from layout rather than
            // leaving blank space.
            ShortcutConfigVisibility = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2182) ? Visibility.Visible : Visibility.Collapsed;
            ScreenConfigVisibility = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2183) ? Visibility.Visible : Visibility.Collapsed;
            PrintConfigVisibility = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2184) ? Visibility.Visible : Visibility.Collapsed;
            StoreChangeConfigVisibility = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2185) ? Visibility.Visible : Visibility.Collapsed;
            ClientSystemRebuildVisibility = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2187) ? Visibility.Visible : Visibility.Collapsed;
            // The data-fix entry does not depend on a permission: it appears only when SysDB
            // reports error data for the company. The check runs on every call, so every refresh
            // queries the database again.
            DataFixVisibility = new SysDB().HasErrorData(CurrentAuthHelper.CurrentUser.CompanyID) ? Visibility.Visible : Visibility.Collapsed;
        }
        public void RegisterCommand()
        {
            CheckCommand = new RelayCommand<object>(args =>
            {
                
            });

            OpenWebCommand = new RelayCommand(() =>
            {
                try
                {
                    // If the connectivity check fails, no page is opened and the user sees a
                    // network-disconnected message instead.
                    if (!ClientUtils.ImmediatelyServerConnected("",5))
                    {
                        TipMessageManager.ShowMessage("电脑网络已断开，无法登录后台网页！");
                        return;
                    }
                    string companyname = CurrentAuthHelper.CurrentUser.CompanyName;
                    // Values are URL-encoded as GB2312 bytes, so each Chinese character becomes
                    // two %XX groups; a two-character name turns into twelve characters of %XX
                    // text. ASCII letters and digits stay as they are.
                    companyname = HttpUtility.UrlEncode(companyname, System.Text.Encoding.GetEncoding("gb2312"));
                    string loginname = CurrentAuthHelper.CurrentUser.UserName;
                    loginname = HttpUtility.UrlEncode(loginname, System.Text.Encoding.GetEncoding("gb2312"));
                    string pwd = HttpUtility.UrlEncode(CurrentAuthHelper.CurrentUser.UserPwdAes, System.Text.Encoding.GetEncoding("gb2312"));
                    var webaddress = SystemConfigurationManager.WebSiteAddress;
                    // A null, empty or whitespace-only configured address falls back to a fixed
                    // default.
                    if (string.IsNullOrWhiteSpace(webaddress))
                    {
                        webaddress = "http://posmanager.example";
                    }
                    
                    string urlstr = string.Format("CompanyName={0}&LoginUserName={1}&Password={2}", companyname, loginname, pwd);
                    // The query is appended after a single '?', giving
                    // address?CompanyName=...&LoginUserName=...&Password=... This assumes the
                    // configured address carries no query string of its own.
                    webaddress = string.Format("{0}?{1}", webaddress, urlstr);
                    // Process.Start with a URL hands it to the shell, which opens it in the
                    // default browser.
                    Process.Start(webaddress);
                }
                catch
                {
                    // Any exception in the block ends here, with a message telling the user to
                    // copy the address into a browser by hand.
                    PopWindowHelperNew.OpenMessage("系统未能打开网页，请复制网址:\r\nhttp://posmanager.example/ \r\n到浏览器打开！");
                }
            });
        }

        /// <summary>
        /// Each visibility setter raises its change event even when the value is unchanged, so
        /// every RefreshShow call notifies the view for all six entries.
        /// </summary>
        public Visibility ShortcutConfigVisibility
        {
            get { return shortcutConfigVisibility; }
            set { shortcutConfigVisibility = value; RaisePropertyChanged("ShortcutConfigVisibility"); }
        }

        public Visibility ScreenConfigVisibility
        {
            get { return screenConfigVisibility; }
            set { screenConfigVisibility = value; RaisePropertyChanged("ScreenConfigVisibility"); }
        }

        public Visibility PrintConfigVisibility
        {
            get { return printConfigVisibility; }
            set { printConfigVisibility = value; RaisePropertyChanged("PrintConfigVisibility"); }
        }

        public Visibility StoreChangeConfigVisibility
        {
            get { return storeChangeConfigVisibility; }
            set { storeChangeConfigVisibility = value; RaisePropertyChanged("StoreChangeConfigVisibility"); }
        }

        public Visibility ClientSystemRebuildVisibility
        {
            get { return clientSystemRebuildVisibility; }
            set { clientSystemRebuildVisibility = value; RaisePropertyChanged("ClientSystemRebuildVisibility"); }
        }
        public Visibility DataFixVisibility
        {
            get { return datavisibility; }
            set { datavisibility = value; RaisePropertyChanged("DataFixVisibility"); }
        }
    }
}
