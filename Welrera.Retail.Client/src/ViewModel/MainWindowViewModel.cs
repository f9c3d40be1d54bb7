/*
 * Backs the main shell window: on construction it records the previous workstation's cash balance
 * if the workstation changed, copies store and POS details into the shared current-user object,
 * reports the client version in the background, reads the home-textile setting, fills the shortcut
 * labels and starts a one-second clock. The commands registered here mostly run a permission check
 * against creatorId and companyId captured in the constructor, then open a plugin window by key.
 * GetNoticesCount turns pushed order counts into menu labels and a badge icon. OpenWebCommand
 * builds a signed, encrypted login URL for the web back office and hands it to the shell.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using System.Windows;
using Welrera.Retail.Client.Model;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Utils;
using Newtonsoft.Json;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business;
using System.Windows.Media;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Services.Core.Utils;
using System.Windows.Forms;
using System.Web;
using System.Threading.Tasks;

namespace Welrera.Retail.Client.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// <para>
    /// See http://www.galasoft.ch/mvvm
    /// </para>
    /// </summary>
    public class MainWindowViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Key text shown beside the retail-query entry; only HandleShortcut fills it, so it stays
        /// null when the key map has no 零售查询 entry.
        /// </summary>
        private string salesOrderShortcut;
        /// <summary>
        /// 零售查询
        /// </summary>
        public string SalesOrderShortcut
        {
            get
            {
                return salesOrderShortcut;
            }
            set
            {
                salesOrderShortcut = value;
                // The name passed to RaisePropertyChanged must match the property name exactly, or
                // bound controls will not refresh.
                this.RaisePropertyChanged("SalesOrderShortcut");
            }
        }

        private string inOutShortcut;
        /// <summary>
        /// 出入库查询
        /// </summary>
        public string InOutShortcut
        {
            get
            {
                return inOutShortcut;
            }
            set
            {
                inOutShortcut = value;
                this.RaisePropertyChanged("InOutShortcut");
            }
        }

        /// <summary>
        /// Label text such as "出入库计划(3)", produced by GetNoticesCount.
        /// </summary>
        private string inOutCount;
        public string InOutCount
        {
            get
            {
                return inOutCount;
            }
            set
            {
                inOutCount = value;
                this.RaisePropertyChanged("InOutCount");
            }
        }

        private string storeStockShortcut;
        public string StoreStockShortcut
        {
            get
            {
                return storeStockShortcut;
            }
            set
            {
                storeStockShortcut = value;
                this.RaisePropertyChanged("StoreStockShortcut");
            }
        }

        private string orderShortcut;
        public string OrderShortcut
        {
            get
            {
                return orderShortcut;
            }
            set
            {
                orderShortcut = value;
                this.RaisePropertyChanged("OrderShortcut");
            }
        }

        private string allotShortcut;
        /// <summary>
        /// 调拨管理
        /// </summary>
        public string AllotShortcut
        {
            get
            {
                return allotShortcut;
            }
            set
            {
                allotShortcut = value;
                this.RaisePropertyChanged("AllotShortcut");
            }
        }

        /// <summary>
        /// Label text such as "调拨管理(2)", produced by GetNoticesCount.
        /// </summary>
        private string allotTxt;
        public string AllotTxt
        {
            get
            {
                return allotTxt;
            }
            set
            {
                allotTxt = value;
                RaisePropertyChanged("AllotTxt");
            }
        }

        /// <summary>
        /// Label text such as "自提配送(5)", produced by GetNoticesCount.
        /// </summary>
        private string orderCount;
        public string OrderCount
        {
            get
            {
                return orderCount;
            }
            set
            {
                orderCount = value;
                RaisePropertyChanged("OrderCount");
            }
        }

        private Visibility visiLink;
        public Visibility VisiLink
        {
            get
            {
                return visiLink;
            }
            set
            {
                visiLink = value;
                RaisePropertyChanged("VisiLink");
            }
        }

        private Visibility visiStop;
        public Visibility VisiStop
        {
            get
            {
                return visiStop;
            }
            set
            {
                visiStop = value;
                RaisePropertyChanged("VisiStop");
            }
        }

        /// <summary>
        /// Collapsed for self-sale POS users and visible otherwise, as decided in the constructor.
        /// </summary>
        private Visibility showSetting;
        public Visibility ShowSetting
        {
            get
            {
                return showSetting;
            }
            set
            {
                showSetting = value;
                RaisePropertyChanged("ShowSetting");
            }
        }

        /// <summary>
        /// ShowMoreMenuCommand is the only place in this class that sets it, and it always sets it
        /// to true.
        /// </summary>
        private bool m_IsShowMenu;
        public bool IsShowMenu
        {
            get { return m_IsShowMenu; }
            set
            {
                m_IsShowMenu = value;
                RaisePropertyChanged("IsShowMenu");
            }
        }

        /// <summary>
        /// Image path of the menu button, chosen by MenuMsgCount from the pending-order total.
        /// </summary>
        private string menuIconPath;
        public string MenuIconPath
        {
            get
            {
                return menuIconPath;
            }
            set
            {
                menuIconPath = value;
                RaisePropertyChanged("MenuIconPath");
            }
        }
        #endregion

        #region 命令  

        /// <summary>
        /// Every command is assigned once in RegisterMVVMCommand during construction; these
        /// auto-properties raise no change notification, so a later reassignment would not reach
        /// existing bindings.
        /// </summary>
        public RelayCommand<object> CloseWindowCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> ShowStoreInOutCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> OrderNoticeMenuItemCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> AllotOrderMenuItemCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// 设置主界面文本框焦点
        /// </summary>
        public RelayCommand<object> SetMainTextBoxFocusCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> ShowStoreStockCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> GetSalesOrderCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> SettingWindowCommand
        {
            get;
            private set;
        }
        public RelayCommand<object> MinWindowCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> EscCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> ShowMoreMenuCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> MenuCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> OpenMenuItemCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// A non-generic command, so the view passes no parameter to it.
        /// </summary>
        public RelayCommand OpenWebCommand
        {
            get;
            private set;
        }

        public RelayCommand<object> LockScreenCommand
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Created once in the constructor; it ticks every second on the dispatcher thread and
        /// drives TimeString.
        /// </summary>
        DispatcherTimer dtimer;

        /// <summary>
        /// Static, so every instance shares the same text, but only the instance whose setter runs
        /// raises the change notification.
        /// </summary>
        public static string storeInfo;//门店信息、收银员和收银台信息
        public string StoreInfo
        {
            get
            {
                return storeInfo;
            }
            set
            {
                storeInfo = value;
                this.RaisePropertyChanged("StoreInfo");
            }
        }

        private string messageInfo;

        public string MessageInfo
        {
            get { return messageInfo; }
            set
            {
                messageInfo = value;
                this.RaisePropertyChanged("MessageInfo");
            }
        }

        private string retailType;
        public string RetailType
        {
            get
            {
                // The default carries two leading spaces, and the setter compares against strings
                // with the same padding.
                if (string.IsNullOrEmpty(retailType))
                {
                    retailType = "  零售开单";
                }
                return retailType;
            }
            set
            {
                retailType = value;
                // Exact string match, e.g. "  零售退货" gives Red and Bold; any other value, including
                // null, falls to White and Normal, and the getter then shows the default text
                // again.
                if (retailType == "  零售退货")
                {
                    RetailTypeColor = "Red";
                    RetailTypeFontWeight = "Bold";
                }
                else if (retailType == "  零售换货")
                {
                    RetailTypeColor = "#fea233";
                    RetailTypeFontWeight = "Bold";
                }
                else
                {
                    RetailTypeColor = "White";
                    RetailTypeFontWeight = "Normal";
                }
                this.RaisePropertyChanged("RetailType");
            }
        }

        /// <summary>
        /// Stays null until the RetailType setter first runs, because the getter supplies no
        /// default.
        /// </summary>
        private string retailTypeFontWeight;
        public string RetailTypeFontWeight
        {
            get
            {
                return retailTypeFontWeight;
            }
            set
            {
                retailTypeFontWeight = value;
                this.RaisePropertyChanged("RetailTypeFontWeight");
            }
        }

        private string retailTypeColor;
        public string RetailTypeColor
        {
            get
            {
                // Falls back to White so the binding never receives an empty colour.
                if (string.IsNullOrEmpty(retailTypeColor))
                {
                    retailTypeColor = "White";
                }
                return retailTypeColor;
            }
            set
            {
                retailTypeColor = value;
                this.RaisePropertyChanged("RetailTypeColor");
            }
        }

        private string etypeShowName;
        public string EtypeShowName
        {
            get
            {
                if (string.IsNullOrEmpty(etypeShowName))
                {
                    etypeShowName = "  营业员：其他";
                }
                return etypeShowName;
            }

            set
            {
                etypeShowName = value;
                this.RaisePropertyChanged("EtypeShowName");
            }
        }

        private string timeString;
        public string TimeString
        {
            get
            {
                return timeString;
            }
            set
            {
                timeString = value;
                this.RaisePropertyChanged("TimeString");
            }
        }


        /// <summary>
        /// Uses the current culture's default date and time format.
        /// </summary>
        private void dtimer_Tick(object sender, EventArgs e)
        {
            this.TimeString = DateTime.Now.ToString();
        }

        /// <summary>
        /// Copied from the current user once in the constructor; every permission check in the
        /// commands uses these copies, so a later change to the current user is not picked up.
        /// </summary>
        string companyId = string.Empty;
        string creatorId = string.Empty;
        /// <summary>
        /// Initializes a new instance of the MainWindowViewModel class.
        /// </summary>
        public MainWindowViewModel()
        {
            /*****获取当前工作站的余额，如果是新的工作站则记录金额并赋值,创建临时账户********/
            WorkShiftAddBiz addBiz = new WorkShiftAddBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            //每次登录工作站，记录上一次工作站的最终金额
            var lastMoneyEntity = addBiz.GetGlobalMoney();
            // A null result means no stored balance exists, so nothing is recorded.
            if (lastMoneyEntity != null)
            {
                //如果上次登录的工作站不等于当前工作站，则需要记录数据
                if (lastMoneyEntity.WorkID != CurrentAuthHelper.CurrentUser.WorkId)
                {
                    //记录上一个工作站本次登录的余额
                    addBiz.InsertStoreFee(lastMoneyEntity.GlobalMoney);
                    //更新上上一次临时工作站
                    addBiz.UpdateGlobalMoney(CurrentAuthHelper.CurrentUser.WorkId);
                }
            }

            // The store name, warehouse id, POS name and POS id copied here feed the version
            // request and InitStoreInfo below, so this must run before both.
            var workEntity = new LoginBiz().GetCurrentWorkInfo();
            CurrentAuthHelper.CurrentUser.StoreName = workEntity.StoreName;
            CurrentAuthHelper.CurrentUser.KTypeId = workEntity.KTypeId;
            CurrentAuthHelper.CurrentUser.PosName = workEntity.PosName;
            CurrentAuthHelper.CurrentUser.PosID = workEntity.POSId;
            //获取客户端的版本号
            CurrentAuthHelper.CurrentUser.ClientVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            //获取客户端本地的版本号
            var sysVersionList = new SysVersionConfigDAL().GetVersionConfigEntity();
            // Find returns null when no "VersionNumber" row exists; the error is logged and the
            // assembly version is used in its place.
            var sysVersionEntity = sysVersionList.Find(m => m.ConfigName == "VersionNumber");
            if (sysVersionEntity == null)
            {
                Loger.WriteErrorLog("获取零售本地版本信息失败take" + DateTime.Now.ToString());
            }
            CurrentAuthHelper.ClientVersionOffLine = sysVersionEntity == null ? null : sysVersionEntity.ConfigValue;

            // A null or empty local version falls back to the executing assembly's version, so
            // VersionNumber in the request is never empty.
            if (string.IsNullOrEmpty(CurrentAuthHelper.ClientVersionOffLine))
                CurrentAuthHelper.ClientVersionOffLine = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            TakeNotesVersionRequest request = new TakeNotesVersionRequest
            {
                LoginTime = DateTime.Now,
                MacId = CurrentAuthHelper.CurrentUser.MacIp,
                PosId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.PosID),
                VersionNumber = CurrentAuthHelper.ClientVersionOffLine
            };

            //提交客户端的版本号
            try
            {
                // Runs on the thread pool and is not awaited, so the constructor carries on
                // without waiting for the version upload.
                Task.Factory.StartNew(() => { new VersionBiz().InsertClientVersion(request); });
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("记录客户机版本错误", ex);
            }

            //是否家纺板块
            var sysBiz = new SysConfigBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            var sysHomeTextilesEntity = sysBiz.GetSysConfigByName("IsHomeTextiles");

            if (sysHomeTextilesEntity != null)
            {
                // True only when the stored value is exactly "1"; if the setting is missing, the
                // flag keeps whatever value it already had.
                CurrentAuthHelper.CurrentUser.IsHomeTextile = sysHomeTextilesEntity.ConfigValue == "1";
            }
            //快捷键更新事件
            KeyboardManager.Instance.UpdateKeyAction = () =>
            {
                HandleShortcut();
            };

            var currentuser = CurrentAuthHelper.CurrentUser;

            // If there is no current user, both ids stay empty strings.
            if (currentuser != null)
            {
                companyId = currentuser.CompanyID;
                creatorId = currentuser.UserID;
            }
            //处理所有快捷键
            HandleShortcut();
            RegisterMVVMCommand();
            if (dtimer == null)
            {
                dtimer = new DispatcherTimer();
                dtimer.Interval = TimeSpan.FromSeconds(1d);
                dtimer.Tick += dtimer_Tick;
            }
            dtimer.Start();
            //菜单设置为消息灰色
            MenuIconPath = "/Images/menu.png";
            ShowSetting = CurrentAuthHelper.CurrentUser.PosSelfSale ? Visibility.Collapsed : Visibility.Visible;
            // Runs last because it reads StoreName and PosName, which are only set earlier in the
            // constructor.
            InitStoreInfo();
        }

        private void InitStoreInfo()
        {
            //设置头部门店信息、收银员和收银台信息显示
            StoreInfo = string.Format("-{0}  收银员：{1}  收银台：{2}",
                CurrentAuthHelper.CurrentUser.StoreName,
                CurrentAuthHelper.CurrentUser.UserName,
                CurrentAuthHelper.CurrentUser.PosName);
        }

        //获取网店订单待配送单数量消息提示
        public void GetNoticesCount(object noticeEntity)
        {
            // The argument is turned into a string with ToString and parsed as JSON; a null
            // argument leaves all three counts at their default of zero, so the labels show "(0)".
            var entity = new NoticesOrderCountEntity();
            if (noticeEntity != null)
            {
                entity = JsonConvert.DeserializeObject<NoticesOrderCountEntity>(noticeEntity.ToString());
            }

            // Example: notice 2, in/out 3 and allot 6 give allCount 11, labels "自提配送(2)",
            // "调拨管理(6)" and "出入库计划(3)", and the icon "/Images/menu+.png".
            var allCount = entity.NoticeOrderCount + entity.InOutOrderCount + entity.AllotOrderCount;
            OrderCount = string.Format("自提配送({0})", entity.NoticeOrderCount);
            AllotTxt = string.Format("调拨管理({0})", entity.AllotOrderCount);
            InOutCount = string.Format("出入库计划({0})", entity.InOutOrderCount);
            MenuMsgCount(allCount);
        }

        /// <summary>
        /// The counts 1 to 9 map to "/Images/menu1.png" through "/Images/menu9.png" (4 gives
        /// "/Images/menu4.png"); anything above 9 shows the plus icon, and zero or a negative count
        /// shows the plain icon.
        /// </summary>
        private void MenuMsgCount(int count)
        {
            if (count > 9)
            {
                MenuIconPath = "/Images/menu+.png";
            }
            else if (count > 0)
            {
                MenuIconPath = string.Format("/Images/menu{0}.png", count);
            }
            else
            {
                MenuIconPath = "/Images/menu.png";
            }
        }

        private void HandleShortcut()
        {
            // The dictionary is keyed by function name; each key that is present copies its
            // KeyTxt, and a missing key leaves the earlier label unchanged.
            var dic = KeyboardManager.Instance.dicFunKey;
            if (dic == null)
            {
                return;
            }

            if (dic.Keys.Contains("调拨管理"))
            {
                this.AllotShortcut = dic["调拨管理"].KeyTxt;
            }

            if (dic.Keys.Contains("自提配送"))
            {
                this.OrderShortcut = dic["自提配送"].KeyTxt;
            }

            if (dic.Keys.Contains("出入库查询"))
            {
                this.InOutShortcut = dic["出入库查询"].KeyTxt;
            }

            if (dic.Keys.Contains("门店库存查询"))
            {
                this.StoreStockShortcut = dic["门店库存查询"].KeyTxt;
            }

            if (dic.Keys.Contains("零售查询"))
            {
                this.SalesOrderShortcut = dic["零售查询"].KeyTxt;
            }
        }

        private void RegisterMVVMCommand()
        {
            //设置主焦点
            this.SetMainTextBoxFocusCommand = new RelayCommand<object>(arg =>
            {
                // Broadcasts the "setfocus" string under the MainMessengerEnum token; only
                // receivers registered with that token get it.
                Messenger.Default.Send("setfocus", MessengerEnum.MainMessengerEnum);
            });

            this.SettingWindowCommand = new RelayCommand<object>((args) =>
            {
                // Looks up the header plugin named 设置 and returns silently if there is none.
                var items = PluginManager.Instance.GetHeaderViewPlugins();

                var plugin = items.Where(m => m.Name == "设置").FirstOrDefault();
                if (plugin == null)
                {
                    return;
                }

                FrameworkElement view1 = plugin.View;
                // The message goes to the existing plugin instance, while the window below shows a
                // fresh view of the same type.
                plugin.ReceiveMessage("steelconfig");

                System.Type t = plugin.View.GetType();
                // Activator.CreateInstance needs a public parameterless constructor on the view
                // type.
                FrameworkElement view = (FrameworkElement)Activator.CreateInstance(t);
                // Opens an 830 by 585 popup; when it closes, an UpdateMessage is broadcast
                // whatever the isok result.
                PopWindowHelperNew.PopWindow(view, 830d, 585d, plugin.Name, (isok) =>
                {
                    MessagerManager.SendMessage(new MainMessage
                    {
                        Type = MessageType.UpdateMessage,
                        Sender = null
                    });
                }, false);

            });

            //设置调拨单弹出窗口事件
            this.AllotOrderMenuItemCommand = new RelayCommand<object>(arg =>
            {
                // The same pattern repeats in the commands below: check one PermissionsType value,
                // show a tip and stop when it is missing, otherwise open the plugin.
                bool isHas = PermissionHelper.IsHasPermission(creatorId, companyId, (int)PermissionsType.ClientGoodsTransBillView);
                if (!isHas)
                {
                    //没有权限则提示
                    TipMessageManager.ShowMessage("您没有查看调拨单的权限！");
                    return;
                }

                // The arguments are the plugin key, the window title and the message type used to
                // load it.
                PluginWindowHelper.Show("AllotOrderNew", "调拨管理", MessageType.LoadPlugin);
            });

            //设置网淘订单处理弹出窗口事件
            this.OrderNoticeMenuItemCommand = new RelayCommand<object>(arg =>
            {
                // This command opens the window without any permission check.
                PluginWindowHelper.Show("OrderNoticeNew", "网店订单处理（自提/配送）", MessageType.LoadPlugin);
            });

            this.ShowStoreInOutCommand = new RelayCommand<object>((args) =>
            {
                bool isHas = PermissionHelper.IsHasPermission(creatorId, companyId, (int)PermissionsType.ClientBusinessDraftView);
                if (!isHas)
                {
                    //没有权限则提示
                    TipMessageManager.ShowMessage("您没有查看出入库计划单的权限！");
                    return;
                }

                PluginWindowHelper.Show("OrderInOutListNew", "出入库计划单", MessageType.LoadPlugin);
            });

            this.ShowStoreStockCommand = new RelayCommand<object>((args) =>
            {
                bool isHas = PermissionHelper.IsHasPermission(creatorId, companyId, (int)PermissionsType.ClientGoodsStocksView);
                if (!isHas)
                {
                    //没有权限则提示
                    TipMessageManager.ShowMessage("您没有门店库存查询的权限！");
                    return;
                }

                PluginWindowHelper.Show("StoreStockQueryNew", "门店库存查询", MessageType.LoadPlugin);
            });

            this.GetSalesOrderCommand = new RelayCommand<object>((args) =>
            {
                bool isHas = PermissionHelper.IsHasPermission(creatorId, companyId, (int)PermissionsType.ClientSaleBillView);

                if (!isHas)
                {
                    //没有权限则提示
                    TipMessageManager.ShowMessage("您没有零售查询的权限！");
                    return;
                }

                PluginWindowHelper.Show("GetSalesOrderNew", "零售查询", MessageType.LoadPlugin);
            });


            this.CloseWindowCommand = new RelayCommand<object>((args) =>
            {
                // Closing the window is routed as an OpenPlugin message for the 交班 plugin rather
                // than closing the window directly.
                var plugin = PluginManager.Instance.GetPlugins().Find(o => o.Name == "交班");
                MessagerManager.SendMessage(new MainMessage
                {
                    Sender = plugin,
                    Type = MessageType.OpenPlugin
                });
            });

            this.MinWindowCommand = new RelayCommand<object>((args) =>
            {
                WindowHelper.MinWindow();
            });

            this.ShowMoreMenuCommand = new RelayCommand<object>(args =>
            {
                IsShowMenu = true;
            });

            this.MenuCommand = new RelayCommand<object>(args =>
            {

            });

            this.OpenMenuItemCommand = new RelayCommand<object>((o) =>
            {

            });

            // Flow: connectivity check, deployment lookup, credential decryption, host rewrite,
            // RSA-encrypted payload, MD5 signature, then launching the URL.
            this.OpenWebCommand = new RelayCommand(() =>
                {
                    try
                    {
                        string url = string.Empty;
                        // When the check returns false, the user is told the network is down and
                        // nothing else runs.
                        if (!ClientUtils.ImmediatelyServerConnected(url,5))
                        {
                            TipMessageManager.ShowMessage("电脑网络已断开，无法登录后台网页！");
                            return;
                        }
                        //1. 获取部署地址
                        string deploye = GetDeploy();
                        // GetDeploy returns an empty string on any failure, and that is treated
                        // here as "no deployment".
                        if (string.IsNullOrEmpty(deploye))
                        {
                            TipMessageManager.ShowMessage("未能找到公司正确的部署,请从官网直接登陆!");
                            return;
                        }

                        //2. 获取公司名称
                       //3. 获取登录账号
                        var companyName = CurrentAuthHelper.CurrentUser.CompanyName;
                        var userName =  CurrentAuthHelper.CurrentUser.UserName;
                        //4. 获取登录密码 
                        var userPwd = TextOperateHelper.AESDecrypt(CurrentAuthHelper.CurrentUser.UserPwdAes,AuthParameters.AESKey);
                        //5.组合生成jiami 信息
                        var webAddress = AuthParameters.WebAddress.Replace("/api/", "");

                        var startIndex = webAddress.LastIndexOf('/');

                        var endIndex = webAddress.IndexOf('.');

                        var length = endIndex - startIndex;

                        // Needs a '.' after the last '/'; otherwise the length is not positive,
                        // Substring throws, and the catch below shows the fallback message.
                        var oldStr = webAddress.Substring(startIndex + 1, length - 1);
                       
                        var url1 = webAddress.Replace(oldStr, deploye);
                        url1 += "/UserLogin.gspx";

                        // The same timestamp string is used in the signature and in the query, so
                        // both must come from this one value.
                        string Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                        // Each field is URL-encoded before the whole string is RSA-encrypted, so
                        // characters such as '&' in a password cannot break the key=value pairs.
                        string plain = string.Format("CompanyName={0}&UserName={1}&Password={2}&octopus=true&Source=11", HttpUtility.UrlEncode(companyName), HttpUtility.UrlEncode(userName), HttpUtility.UrlEncode(userPwd));

                        string p = TextOperateHelper.RSAEncrypt(plain, AuthParameters.RSAKey);

                        // The leading "1" is the same value sent as AgentId in the query below.
                        var sign = StringUtils.MD5("1" + Timestamp + p + AuthParameters.ErpUserLoginSignKey);

                        url1 = string.Format("{0}?p={1}&sign={2}&Timestamp={3}&AgentId=1", url1, p, sign, Timestamp);

                        // Process.Start with a URL hands it to the system's default handler,
                        // normally the browser.
                        System.Diagnostics.Process.Start(url1);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the steps above, including the string arithmetic, ends
                        // here with a log entry and a popup.
                        Loger.WriteErrorLog("打开后台网页的时候出现异常:", ex);
                        PopWindowHelperNew.OpenMessage("系统未能打开网页，请从官网直接登陆!");
                    }
                });

            LockScreenCommand = new RelayCommand<object>((args) =>
            {
                ShowLockScreen();
            });
        }

        public void ShowLockScreen()
        {
            // Creates a new borderless, topmost window sized to the primary screen's bounds each
            // time it is called.
            var lockScreen = new LockScreen();
            System.Drawing.Rectangle rect = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            lockScreen.Topmost = true;
            lockScreen.Top = rect.Top;
            lockScreen.Left = rect.Left;
            lockScreen.Height = rect.Height;
            lockScreen.Width = rect.Width;
            lockScreen.WindowStyle = WindowStyle.None;
            lockScreen.Show();
        }

        /// <summary>
        /// 获取用户部署地址
        /// </summary>
        /// <returns></returns>
        private string GetDeploy()
        {
            // Asks the central API for the company's virtual subdomain, using the current user's
            // auth token.
            var request = new GetDeployeRequest();

            var client = ClientUtils.CreateClient();
            try
            {
                var response =
                    client.Execute<GetDeployResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);

                // An unsuccessful response and an exception both yield an empty string, so callers
                // only need to test for empty.
                if (response.Response.IsSuccess)
                {
                    return response.Response.VirtualSubDomain;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("获取账套地址失败", ex);
                return string.Empty;
            }
        }
    }
}
