/*
 * Runs the login window's view model: it checks the company, user and password fields, runs the
 * login on a background task, then returns to the UI thread and branches on LoginResultStatus to
 * open store selection, data initialization, the main window, a data reset or a rebuild. The
 * background steps (DoLogin, DoAfterLoginSuccess, InitializationStoreInfo, CheckStoreAndPos)
 * report failure by setting LoginStatus and throwing, and DoLoginResult reads LoginStatus only
 * after the task has finished. Enabled blocks a second login while one is running, and several
 * result paths set it back to true. State is shared through AuthParameters,
 * CurrentAuthHelper.CurrentUser and the App window fields. The view must assign passwordBox before
 * a result is processed, because the result and error paths focus it. IsNullConverter is a one-way
 * binding converter that returns whether the bound value is null.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Entity;
using Welrera.Retail.Client.Model;
using WelreraWpfCommon;
using Welrera.Retail.Common;
using System.Windows.Media.Animation;
using System.Web;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Client.DB;
using System.Collections.Generic;
using System.Diagnostics;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Keyboard;
using System.Windows.Data;

namespace Welrera.Retail.Client.ViewModel
{
    /// <summary>
    /// View model bound by the login window; the Window passed to the constructor is the one Shake
    /// moves when no storyboard is set.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned from outside the class; it is focused after failed logins and emptied by
        /// ClearControlInfo.
        /// </summary>
        public WelreraWaterTextBox passwordBox;

        /// <summary>
        /// Filled from AuthParameters.ProductList in the constructor; productSelect is then chosen
        /// from that same list by SetProduct.
        /// </summary>
        private List<ProductEntity> productList;
        private ProductEntity productSelect;

        private string companyName;
        private string logInfo;
        private string userName;
        private string password;
        /// <summary>
        /// Drives the error popup; set to true on every failure path that should show LogInfo.
        /// </summary>
        private bool popStatus;
        /// <summary>
        /// These four focus flags are only ever set to true in this class, by ShowEmptyInfo, to
        /// move the cursor to the first empty field.
        /// </summary>
        private bool isCompanyFocus;
        private bool isStoreFocus;
        private bool isUserNameFocus;
        private bool isPasswordFocus;
        private Window windObj;
        /// <summary>
        /// Written on the background task by DoLogin and its helpers and read on the UI thread by
        /// DoLoginResult; it raises no change notification.
        /// </summary>
        private LoginResultStatus loginStatus;

        public RelayCommand<object> LoginCommand { get; private set; }
        public RelayCommand<object> CloseCommand { get; private set; }
        public RelayCommand<object> ShowKerBoardCommand { get; private set; }

        /// <summary>
        /// 产品列表
        /// </summary>
        public List<ProductEntity> ProductSelectList
        {
            get { return productList; }
            set
            {
                productList = value;
                RaisePropertyChanged("ProductList");
            }
        }

        public ProductEntity ProductSelect
        {
            get { return productSelect; }
            set
            {
                productSelect = value;
                RaisePropertyChanged("ProductSelect");
            }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName
        {
            get { return companyName; }
            set
            {
                companyName = value;
                RaisePropertyChanged("CompanyName");
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string LogInfo
        {
            get { return logInfo; }
            set
            {
                logInfo = value;
                RaisePropertyChanged("LogInfo");
            }
        }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        /// <summary>
        /// 输入密码
        /// </summary>
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// Re-entry guard for LoginBusiness; false while a login is in progress.
        /// </summary>
        private bool enabled = true;
        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; RaisePropertyChanged("Enabled"); }
        }

        /// <summary>
        /// 错误信息展示
        /// </summary>
        public bool PopStatus
        {
            get { return popStatus; }
            set
            {
                popStatus = value;
                RaisePropertyChanged("PopStatus");
            }
        }


        public bool IsCompanyFocus
        {
            get { return isCompanyFocus; }
            set
            {
                isCompanyFocus = value;
                RaisePropertyChanged("IsCompanyFocus");
            }
        }

        public bool IsStoreFocus
        {
            get { return isStoreFocus; }
            set
            {
                isStoreFocus = value;
                RaisePropertyChanged("IsStoreFocus");
            }
        }

        public bool IsUserNameFocus
        {
            get { return isUserNameFocus; }
            set
            {
                isUserNameFocus = value;
                RaisePropertyChanged("IsUserNameFocus");
            }
        }

        public bool IsPasswordFocus
        {
            get { return isPasswordFocus; }
            set
            {
                isPasswordFocus = value;
                RaisePropertyChanged("IsPasswordFocus");
            }
        }
        public Window WindObj
        {
            get { return windObj; }
            set { windObj = value; }
        }

        public LoginResultStatus LoginStatus
        {
            get { return loginStatus; }
            set { loginStatus = value; }
        }
        /// <summary>
        /// Set to this inside the login task just before DoLogin, which passes it to
        /// LoginHelper.Login.
        /// </summary>
        public LoginViewModel ViewModelObj{get;set;}

        /// <summary>
        /// Optional shake animation; when set, Shake plays it on App.log instead of moving WindObj
        /// by hand.
        /// </summary>
        public Storyboard sb {get;set;}


        public LoginViewModel(Window windObj)
        {
            // Commands are registered before the product list is bound, and SetProduct runs last
            // so AuthParameters.WebAddress matches the restored product.
            WindObj = windObj;
            RegisterMVVMCommand();
            ProductSelectList = AuthParameters.ProductList;
            // The saved init record, if any, restores the last product and company; without one,
            // SetProduct picks the first product.
            SysInitEnity enity = new LoginBiz().GetSysInit();//获取上次产品配置
            if (enity == null)
            {
                SetProduct();
            }
            else
            {
                SetProduct(enity.ProductType);
                // Keeps only the text before the first dash, for example "Acme-Store1" becomes
                // "Acme"; a name without a dash is kept whole.
                CompanyName = enity.CompanyName.Split('-')[0];//取-前的公司名称
            }
        }

        private void RegisterMVVMCommand()
        {
            // The command argument is ignored; LoginBusiness reads the bound properties.
            LoginCommand = new RelayCommand<object>((args) =>
            {
                LoginBusiness();
            });

            CloseCommand = new RelayCommand<object>((args) =>
            {
                // Ends the whole process at once, passing the current exit code.
                Environment.Exit(Environment.ExitCode);
            });
            ShowKerBoardCommand = new RelayCommand<object>((args) =>
            {
                // A soft keyboard that fails to start is only logged, so the login window stays
                // usable.
                try
                {
                    Loger.WriteErrorLog("开始调用键盘");
                    SoftKeyboard.Instance.Start();
                }
                catch (Exception err)
                {
                    Loger.WriteErrorLog("调用软件盘失败", err);
                }
            });
        }

        private void SetProduct(int pid = 0)
        {
            // A pid of 0 means nothing was saved. First() throws InvalidOperationException if the
            // list is empty or no product has that ID.
            if (pid != 0)
            {
                ProductSelect = (from x in AuthParameters.ProductList where x.ID == pid select x).First();
            }
            else
            {
                ProductSelect = AuthParameters.ProductList.First();
            }
            // Points the API address at the chosen product so later service calls go to it.
            AuthParameters.WebAddress = ProductSelect.ApiAddress;
        }

        /// <summary>
        /// 登录业务
        /// </summary>
        private void LoginBusiness()
        {
            // Ignores clicks while a previous login is still running.
            if (!Enabled)
            {
                return;
            }
            // Disabled before validation; ShowEmptyInfo enables it again when a field is missing.
            Enabled = false;

            if (!string.IsNullOrEmpty(CompanyName) && !string.IsNullOrEmpty(UserName) && !string.IsNullOrEmpty(Password))
            {
                TipMessageManager.ShowLoading("正在登录", false);
                PopStatus = false;//隐藏
                // DoLogin blocks on network and database work, so it runs off the UI thread.
                // DoLoginResult is queued to the UI thread only after DoLogin returns, so it sees
                // the LoginStatus that DoLogin set.
                Task.Factory.StartNew(() =>
                {
                    ViewModelObj = this;
                    DoLogin();
                    Thread.Sleep(100);
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        DoLoginResult();
                    });
                });
            }
            else
            {
                ShowEmptyInfo();
            }
        }

        /// <summary>
        /// 登录结果
        /// </summary>
        private void DoLoginResult()
        {
            // Runs on the UI thread with the status left by DoLogin, or with a later status queued
            // by DoLogin's own error handler.
            try
            {
                // Success-type statuses open the next window; failure statuses mostly rely on the
                // popup handling after the switch.
                switch (LoginStatus)
                {
                    case LoginResultStatus.NeedSelectStore: DoStoreSelect(); break;
                    case LoginResultStatus.LoginSuccess: ShowMainWindow(); break;
                    case LoginResultStatus.NeedInitData: ShowInitDataWindow(); break;
                    // Asks the user to confirm wiping local data for the current company, because
                    // the bound store differs from the saved one.
                    case LoginResultStatus.NeedReset: DoLoginReset(CurrentAuthHelper.CurrentUser.CompanyID); break;
                    // The rebuild tip window must exist before Rebulid, because RestoreLoginWindow
                    // closes App.rebulidTip if the backup fails.
                    case LoginResultStatus.NeedRebuild: ShowRebulidWindow(); Rebulid(); break;
                    case LoginResultStatus.InvalidStaff:
                    // Rejected credentials or no network: the password is cleared, the window
                    // shakes and the login button is enabled again.
                    case LoginResultStatus.NetOff: ClearControlInfo(); Thread.Sleep(10); Shake(); Enabled = true; break;
                    case LoginResultStatus.NoStore:
                    case LoginResultStatus.Faild:
                    case LoginResultStatus.InitStoreFaild:
                    case LoginResultStatus.OpenFaild:
                        // No extra action here; the code that set these statuses has already
                        // filled LogInfo or thrown.
                        break;
                    default:
                        break;
                }


                TipMessageManager.CloseLoading(false);
                // Any status whose numeric value is below 100 counts as a failure, so the popup is
                // shown and the password box gets focus.
                if ((int)LoginStatus < 100)//登录失败
                {
                    PopStatus = true;
                    passwordBox.Focus();
                }
            }
            catch (Exception err)
            {
                // Errors from the follow-up flows (for example CheckStoreAndPos in DoStoreSelect)
                // end here: the window shakes, the popup shows and the button is enabled again.
                Shake();
                PopStatus = true;
                Enabled = true;
                Loger.WriteErrorLog(err.Message, err);
            }
            finally
            {
                // Closing the loading tip again here covers the path where the try block threw
                // before its own close.
                TipMessageManager.CloseLoading(false);
                passwordBox.Focus();
            }

        }

        /// <summary>
        /// 展示空警告
        /// </summary>
        private void ShowEmptyInfo()
        {
            // Fields are checked in order company, user name, password; only the first empty one
            // gets the message and the focus.
            Shake();
            PopStatus = true;
            Enabled = true;
            if (string.IsNullOrEmpty(CompanyName))
            {
                LogInfo = "公司为空";
                IsCompanyFocus = true;
            }
            else if (string.IsNullOrEmpty(UserName))
            {
                LogInfo = "用户名为空";
                IsUserNameFocus = true;

            }
            else if (string.IsNullOrEmpty(Password))
            {
                LogInfo = "密码为空";
                IsPasswordFocus = true;
            }

        }

        public void Rebulid()
        {

            // Built from the logged-in user's company and token, so a successful login must come
            // first.
            SysConfigBiz config = new SysConfigBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            //重置键盘
            KeyboardManager.Instance.ResetToDefaultKey();

            // Both paths are relative to Environment.CurrentDirectory; the backup name embeds
            // DateTime.Now in the pattern shown.
            string file = Environment.CurrentDirectory + "\\assets\\BFRetail.db";
            string toFile = Environment.CurrentDirectory + string.Format("\\assets\\BFRetail{0}_bak.db", DateTime.Now.ToString("yyyymmddhhMMss"));

            try
            {
                // File.Copy does not overwrite, so it throws if a backup with the same name
                // exists; any failure stops the rebuild before the configuration is touched.
                System.IO.File.Copy(file, toFile);
            }
            catch (Exception err)
            {
                TipMessageManager.ShowMessage("系统重建备份失败，请确认以管理员方式运行软件");
                Loger.WriteLog(err.Message);
                Loger.WriteLog(file);
                Loger.WriteLog(toFile);
                // Reports the failure and returns the user to the login window instead of leaving
                // the rebuild tip open.
                LoginStatus = LoginResultStatus.InitStoreFaild;
                RestoreLoginWindow();
                return;
            }
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                try
                {
                    // The rebuild flag is read after ClearAll and saved back under the name
                    // rebuildflag, so the entry exists after the clear.
                    config.ClearAll();
                    string rebulidFlag = config.GetRebuildFalg();
                    SysConfigEntity configEntity = new SysConfigEntity()
                    {
                        ConfigName = "rebuildflag",
                        ConfigValue = rebulidFlag,
                        ConfigComment = ""
                    };
                    config.SaveRebulidFlag(configEntity);
                    Process proc = new Process();
                    // The restart helper is started from the application start path with no window
                    // and redirected streams, then this process closes its main window and exits.
                    ProcessStartInfo startInfo = new ProcessStartInfo(System.IO.Path.Combine(WindowHelper.AppStartPath, "Welrera.Retail.Restart.Client.exe"));
                    //启动进程
                    startInfo.UseShellExecute = false;
                    startInfo.RedirectStandardOutput = true;
                    startInfo.RedirectStandardError = true;
                    startInfo.RedirectStandardInput = true;
                    startInfo.CreateNoWindow = true;
                    proc.StartInfo = startInfo;
                    proc.Start();
                    Application.Current.MainWindow.Close();
                    Environment.Exit(Environment.ExitCode);
                }
                catch (Exception err)
                {
                    // Any failure while clearing, saving or launching puts the login window back
                    // and tells the user to retry.
                    LoginStatus = LoginResultStatus.InitStoreFaild;
                    Loger.WriteErrorLog("系统重建失败", err);
                    RestoreLoginWindow();
                    TipMessageManager.ShowMessage("系统重建失败，请重试");
                }
            });
        }
        private void RestoreLoginWindow()
        {
            // App.log becomes the main window again before the rebuild tip closes, and Enabled
            // returns to true so login can be retried.
            Application.Current.MainWindow = App.log;
            App.log.Show();
            App.rebulidTip.Close();
            Enabled = true;
        }
        private void DoLogin()
        {
            try
            {
                // The selected product's address, key, sign key and ID are copied into the shared
                // AuthParameters before LoginHelper.Login uses them; AppSecret is always cleared.
                AuthParameters.WebAddress = ProductSelect.ApiAddress;

                AuthParameters.AppKey = ProductSelect.KeyValue;
                AuthParameters.AppSecret = string.Empty;
                AuthParameters.SignKey = ProductSelect.SignConfigValue;
                AuthParameters.ProductType = ProductSelect.ID;
                //登录并返回登陆结果
                LoginResultModel loginResult = LoginHelper.Login(ViewModelObj);
                // A rejected login sets InvalidStaff and copies the server message into LogInfo,
                // and DoLoginResult then clears and shakes.
                if (!loginResult.LoginResult)
                {
                    LoginStatus = LoginResultStatus.InvalidStaff;
                    LogInfo = loginResult.ResultMessage;
                    return;
                }

                // Decides which post-login status applies; it and its helpers can throw to end the
                // login here.
                DoAfterLoginSuccess();

            }
            catch (Exception err)
            {
                // Exceptions thrown from DoAfterLoginSuccess and its helpers land here. The UI
                // updates are queued to the dispatcher, and LoginStatus becomes Faild, overwriting
                // the status set before the throw.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Shake();
                    PopStatus = true;
                    Enabled = true;
                    LoginStatus = LoginResultStatus.Faild;
                    LogInfo = "登录失败服务端异常:" + err.Message;
                    Loger.WriteErrorLog(LogInfo, err);
                });
            }
        }
        private void DoAfterLoginSuccess()
        {
            // Stays 0 when offline, which turns off the store checks below and keeps the stored
            // StoreId.
            ulong storeId = 0;//门店ID
            //联网登录
            if (ClientUtils.ServerConnected())
            {
                // Throws if store or POS data cannot be synced, which stops the login.
                InitializationStoreInfo();
                // 当前账号绑定的门店（0 为未绑定），与门店选择窗口取法相同
                var storebiz = new StoreIDBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
                // Syncing through StoreIDBiz fills storebiz.StoreID with the store bound to this
                // account.
                new SyncFactory(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken).SyncData(storebiz, false);
                storeId = storebiz.StoreID;
            }
            //离线登录
            LoginBiz loginBiz = new LoginBiz();
            SysInitEnity sysInitEnity = loginBiz.GetSysInitInfo();
            if (sysInitEnity != null)
            {
                // A pending rebuild takes priority over every store check.
                if (LoginHelper.IsRebulid)
                {
                    LoginStatus = LoginResultStatus.NeedRebuild;
                    return;
                }
                // Only matters when an online store ID exists; ExistUseablePos is still called
                // first because of the operand order.
                if (!new POSBiz().ExistUseablePos(storeId.ToString()) && storeId > 0)
                {
                    LoginStatus = LoginResultStatus.NoStore;
                    throw new Exception("没有设置门店或者收银台，请到后台-[门店管理]-设置门店和收银台信息！");
                }
                // Example: server store 5 against saved StoreId "3" gives NeedReset; saved "5"
                // with InitStatus 1 logs in directly.
                if (sysInitEnity.StoreId != storeId.ToString() && storeId > 0)
                {
                    //有门店但当前账号和系统初始化的账号不匹配
                    LoginStatus = LoginResultStatus.NeedReset;
                }
                else if (sysInitEnity.InitStatus == 1)
                {
                    // Updates the existing init record by ClientCompanyID. When offline it keeps
                    // the stored StoreId instead of writing "0".
                    LoginBiz loginDB = new LoginBiz();
                    //门店没变,直接登录
                    loginDB.UpdateSysInit(new SysInitEnity
                    {
                        ID = CurrentAuthHelper.CurrentUser.ClientCompanyID,
                        StoreId = storeId > 0 ? storeId.ToString() : sysInitEnity.StoreId,
                        POSId = CurrentAuthHelper.CurrentUser.PosID,
                        PosName = CurrentAuthHelper.CurrentUser.PosName,
                        ModifiedTime = DateTime.Now,
                        CompanyName = CurrentAuthHelper.CurrentUser.CompanyName,
                        CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                        ProfileId = CurrentAuthHelper.CurrentUser.ProfileID,
                        ProductType = AuthParameters.ProductType,
                        InitStatus = 1
                    });
                    // May throw before LoginSuccess is set, in which case DoLogin's catch reports
                    // the failure.
                    CheckStoreAndPos();
                    LoginStatus = LoginResultStatus.LoginSuccess;
                    TipMessageManager.UpdateMessage("正在初始化界面~~~", false);
                }
                else
                {
                    LoginStatus = LoginResultStatus.NeedInitData;
                }
            }
            //没有初始化信息需要选择门店
            else
            {
                // No local init record means this machine was never set up, so the user must pick
                // a store.
                LoginStatus = LoginResultStatus.NeedSelectStore;
            }
        }

        private void CheckStoreAndPos()
        {
            // Validates the store and then the POS from CurrentUser, each checked online or from
            // local data depending on the connection.
            bool isOnline = ClientUtils.ServerConnected();
            ulong storeId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
            //验证门店信息
            ResponseResult result = new QueryPosStatus().IsValidStore(storeId, isOnline);
            if (!result.isValid)
            {
                // Any failed check throws after setting LoginStatus and LogInfo; the caller's
                // catch handles the UI.
                LogInfo = result.Msg;
                PopStatus = true;
                LoginStatus = LoginResultStatus.NoStore;
                throw new Exception(result.Msg);
            }
            //验证收银台信息
            string posCode = CurrentAuthHelper.CurrentUser.PosCode;
            PosValidInfo posInfo = new QueryPosStatus().IsValidPos(storeId, posCode, isOnline);
            if (!posInfo.isValid)
            {
                LogInfo = posInfo.Msg;
                PopStatus = true;
                LoginStatus = LoginResultStatus.NoStore;
                throw new Exception(posInfo.Msg);
            }
            //获取收银台是否自营信息
            CurrentAuthHelper.CurrentUser.PosSelfSale = posInfo.IsSelfSale;
            // A user without permission for the current store is stopped, and the store name is
            // included in the message.
            if (!ForbidHelper.HasStoreForbid(CurrentAuthHelper.CurrentUser.StoreID))
            {
                throw new Exception("登陆用户没有当前门店的权限！门店【" + CurrentAuthHelper.CurrentUser.StoreName + "】");
            }
        }
        private void DoLoginReset(string companyId)
        {
            //服务器数据与本地数据不一致，询问是否需要重置.
            PopWindowHelperNew.OpenConfirmMessage("当前登录门店和系统保存门店不一致，\r\n将要重置数据，继续？", (arg) =>
            {//重置
                if (arg)
                {
                    try
                    {

                        #region 检查是否存在未上传数据

                        string sellerId = string.Empty;
                        //存在未上传的数据.此时不能登录,提示用户联网上传.
                        if (new CustomerBiz(companyId, sellerId).ExistsNotUploaded() || new OrderAddBiz(companyId).ExistsNotUploaded() || new WorkShiftAddBiz(companyId).ExistsNotUploaded())
                        {
                            string msg = "检测到上次登录的门店账号有本地数据未上传完成，\r\n请保持网络通畅，重新登录以前账号并上传数据";
                            PopWindowHelperNew.OpenMessage(msg);
                            LogInfo = msg;
                            PopStatus = true;
                            LoginStatus = LoginResultStatus.InvalidStaff;
                            Enabled = true;
                            return;
                        }

                        #endregion
                        string beforeCopy = Environment.CurrentDirectory + "\\assets\\BFRetail.db";
                        string afterCopy = Environment.CurrentDirectory + string.Format("\\assets\\BFRetail{0}_bak.db", DateTime.Now.ToString("yyyymmddhhMMss"));

                        // The database file is backed up before RebulidTables; if the backup
                        // fails, nothing is changed and the button is enabled again.
                        try
                        {
                            System.IO.File.Copy(beforeCopy, afterCopy);
                        }
                        catch (Exception err)
                        {
                            TipMessageManager.ShowMessage("系统重建备份失败，请确认以管理员方式运行软件");
                            Loger.WriteLog(err.Message);
                            Loger.WriteLog(beforeCopy);
                            Loger.WriteLog(afterCopy);
                            LoginStatus = LoginResultStatus.InitStoreFaild;
                            Enabled = true;
                            return;
                        }
                        //重建数据库表
                        SysDB sysdb = new SysDB();
                        sysdb.RebulidTables();

                        // Creates a new init record for the company with a fresh Cuid, and no
                        // store or POS yet.
                        SysInitEnity sysInitEnity = new SysInitEnity()
                        {
                            ID = Cuid.NewCuid(),
                            CompanyName = CurrentAuthHelper.CurrentUser.CompanyName,
                            CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                            ModifiedTime = DateTime.Now
                        };
                        //添加公司门店的初始化信息
                        SysInitDB syncDB = new SysInitDB();
                        syncDB.AddSysInit(sysInitEnity);
                        // DoStoreSelect and the store window later update the record through this
                        // ID, so it must be set first.
                        CurrentAuthHelper.CurrentUser.ClientCompanyID = sysInitEnity.ID;

                        DoStoreSelect();
                    }
                    catch (Exception err)
                    {
                        LoginStatus = LoginResultStatus.Faild;
                        passwordBox.Focus();
                        LogInfo = "登录失败服务端异常\r\n" + err.Message;
                        PopStatus = true;
                        Loger.WriteErrorLog(LogInfo, err);
                        Enabled = true;
                    }
                }
                else//不重置
                {
                    // Declining leaves local data as it is and only enables the button again.
                    LogInfo = "";
                    Enabled = true;
                }
            });
        }
        private void DoStoreSelect()
        {
            // Re-syncs store data, then auto-selects when the company has exactly one POS and one
            // store locally.
            PopStatus = false;
            InitializationStoreInfo();
            SyncInitDB commonDB = new SyncInitDB();
            List<SysInitEnity> pos = commonDB.GetPOSs(CurrentAuthHelper.CurrentUser.CompanyID);
            List<SysInitEnity> stores = commonDB.GetStore(CurrentAuthHelper.CurrentUser.CompanyID);
            if (pos != null && pos.Count == 1 && stores.Count == 1)
            {
                LoginBiz loginDB = new LoginBiz();
                //只有一个门店和收银台,直接选用
                loginDB.UpdateSysInit(new SysInitEnity
                {
                    ID = CurrentAuthHelper.CurrentUser.ClientCompanyID,
                    StoreId = pos[0].StoreId,
                    POSId = pos[0].POSId,
                    PosName = pos[0].PosName,
                    ModifiedTime = DateTime.Now,
                    CompanyName = CurrentAuthHelper.CurrentUser.CompanyName,
                    CompanyId = CurrentAuthHelper.CurrentUser.CompanyID,
                    ProfileId = CurrentAuthHelper.CurrentUser.ProfileID,
                    ProductType = AuthParameters.ProductType,
                    InitStatus = 1
                });
                // CurrentUser must hold the store and POS before CheckStoreAndPos, which reads
                // StoreID and PosCode.
                CurrentAuthHelper.CurrentUser.PosName = pos[0].PosName;
                CurrentAuthHelper.CurrentUser.StoreID = pos[0].StoreId;
                CurrentAuthHelper.CurrentUser.PosID = pos[0].POSId;
                CurrentAuthHelper.CurrentUser.PosCode = pos[0].POSCode;
                CurrentAuthHelper.CurrentUser.StoreCode = pos[0].StoreCode;
                CheckStoreAndPos();
                // Goes straight to data initialization, skipping the store window.
                ShowInitDataWindow();
            }
            else
            {
                //展示选择店面界面
                Enabled = true;
                // With several stores or POSs, or none, the user picks in the store window and the
                // login window is hidden.
                ShowStoreWindow();
            }
        }


        /// <summary>
        /// 初始化门店信息
        /// </summary>
        private void InitializationStoreInfo()
        {
            // Only works online; offline it sets NetOff and throws, because store information
            // cannot be fetched.
            if (ClientUtils.ServerConnected())
            {
                TipMessageManager.UpdateMessage("正在获取门店信息。。。", false);
                SyncFactory syncFactory = new SyncFactory(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
                // The empty progress callback discards paging progress.
                StorePosBiz storePosBiz = new StorePosBiz(syncFactory.companyId, syncFactory.authToken, (index, pageCount) => { });
                //可以不弹进度条
                SyncResultEntity storePosResult = syncFactory.SyncData(storePosBiz, true);
                // A failed store/POS sync stops the login with NoStore and the server's message.
                if (!storePosResult.IsSuccessed)
                {
                    string msg = string.Format("初始化门店信息出现异常,{0}", storePosResult.ResMessage);
                    LoginStatus = LoginResultStatus.NoStore;
                    throw new Exception(msg);
                }
                //没有门店 或者　收银台　需要导入收银台和门店id
                if (storePosBiz.GetSyncType == SyncType.StorePOS)
                {
                    SyncInitDB syncDB = new SyncInitDB();
                    int effectedRow = syncDB.GetStorePosData(CurrentAuthHelper.CurrentUser.CompanyID);
                    if (effectedRow == 0)
                    {
                        string msg = string.Format("没有设置门店或者收银台，请到后台-[门店管理]-设置门店和收银台信息！");
                        LoginStatus = LoginResultStatus.NoStore;
                        //登录终止
                        throw new Exception(msg);
                    }
                }

                // Forbid info and user permissions are synced after the store data; their results
                // are not checked here.
                TipMessageManager.UpdateMessage("正在获取职员权限范围。。。", false);
                ForbidInfoBiz forbidBiz = new ForbidInfoBiz(syncFactory.companyId, syncFactory.authToken, (index, pageCount) => { });
                LoginUserPermissionsBiz loginUserPermissionsBiz = new LoginUserPermissionsBiz(syncFactory.companyId, syncFactory.authToken);
                //初始化职员权限
                storePosResult = syncFactory.SyncData(forbidBiz, true);
                storePosResult = syncFactory.SyncData(loginUserPermissionsBiz, true);
            }
            else
            {
                LoginStatus = LoginResultStatus.NetOff;
                //无法联网
                throw new Exception("未保存门店信息,不能离线登录,请重新在线登录.");
            }
        }
        
        /// <summary>
        /// 展示主窗体
        /// </summary>
        private void ShowMainWindow()
        {
            try
            {
                // Opens a work shift first; any error here shows "初始化窗体出错" with OpenFaild instead
                // of the main window.
                new LoginBiz().CreateWorkShift();//创建班次
                LogInfo = string.Empty;
                App.LogSuccess();
                CheckVersion();
            }
            catch (Exception err)
            {
                passwordBox.Focus();
                LogInfo = "初始化窗体出错";
                PopStatus = true;
                LoginStatus = LoginResultStatus.OpenFaild;
                Loger.WriteErrorLog(LogInfo, err);
            }
            // Runs after both success and failure so the login button is always usable again.
            Enabled = true;
        }
        /// <summary>
        /// 登录后检查版本，服务器有新版本时弹出升级提示
        /// </summary>
        private void CheckVersion()
        {
            // The version check runs in the background so it does not delay the main window; a
            // non-null response opens the upgrade prompt on the UI thread.
            Task.Factory.StartNew(() =>
            {
                SysConfigEntity verModel;
                var response = new LoginBiz().GetNewVersion(out verModel);
                if (response != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => new UpgradeMessage(response, verModel).Show());
                }
            });
        }
        /// <summary>
        /// 展示门店选择窗体
        /// </summary>
        private void ShowStoreWindow()
        {
            StoreWindowNew storeWindowNew = new StoreWindowNew();
            // The new window becomes Application.MainWindow before the login window hides, so the
            // app keeps a visible main window.
            Application.Current.MainWindow = storeWindowNew;
            storeWindowNew.Show();
            LogInfo = string.Empty;
            App.log.Hide();
        }

        private void ShowRebulidWindow()
        {
            // Stored in App.rebulidTip so RestoreLoginWindow can close it if the rebuild fails.
            App.rebulidTip = new RebulidTip();
            Application.Current.MainWindow = App.rebulidTip;
            App.rebulidTip.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            App.rebulidTip.Show();
            LogInfo = string.Empty;
            App.log.Hide();
        }

        /// <summary>
        /// 展示初始化等待窗体
        /// </summary>
        private void ShowInitDataWindow()
        {
            // Registered as App.initDataWindow and as the main window, then centred before the
            // login window hides.
            App.initDataWindow = new InitDataWindow(null);

            Application.Current.MainWindow = App.initDataWindow;
            App.initDataWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            App.initDataWindow.Show();
            LogInfo = string.Empty;
            App.log.Hide();
        }

        /// <summary>
        /// Leaves the commands, WindObj and the product list unset.
        /// </summary>
        public LoginViewModel()
        {
        }

        /// <summary>
        /// 控件复位
        /// </summary>
        public void ClearControlInfo()
        {
            // Only the text box is emptied; the Password property is not changed here.
            passwordBox.Text = "";
        }

        public void Shake()
        {
            // Plays the storyboard on App.log when one is set; otherwise moves WindObj by hand.
            if (sb != null)
            {
                sb.Begin(App.log);
            }
            else
            {
                // Three cycles of 10 px down-right and then 10 px back, so the window ends where
                // it started; the sleeps block the calling thread for at least 3 × (5 + 10 × 2 +
                // 4) = 87 ms.
                for (int i = 1; i <= 3; i++)
                {
                    for (int j = 1; j <= 10; j++)
                    {
                        WindObj.Top = WindObj.Top + 1;
                        WindObj.Left = WindObj.Left + 1;
                    }
                    System.Threading.Thread.Sleep(5);
                    for (int j = 1; j <= 10; j++)
                    {
                        WindObj.Top = WindObj.Top - 1;
                        WindObj.Left = WindObj.Left - 1;
                        System.Threading.Thread.Sleep(2);
                    }
                    System.Threading.Thread.Sleep(4);
                }
            }
        }

    }
    /// <summary>
    /// Returns true when the bound value is null, for example to show a placeholder; it supports
    /// one-way bindings only.
    /// </summary>
    public class IsNullConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (value == null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Two-way bindings fail here by design, because a boolean cannot be turned back into
            // the original value.
            throw new InvalidOperationException("IsNullConverter can only be used OneWay.");
        }
    }

}
