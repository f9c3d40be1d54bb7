/*
 * Backs a data sync page: each button command starts one sync routine, and most routines run on a
 * background task. Download routines first guard against re-entry by comparing their button
 * caption with an in-progress caption. They then call CommonIncrementSync for one or more Biz
 * objects in a fixed order, all through the shared SyncFactory built from the current user's
 * company ID and token. Upload routines also use an IsXxxSyncing flag, set by the command and
 * cleared in a finally block, and call CommonUploadSync. All progress and results go through
 * ReportMessage into LogMessage, with the newest line first.
 */
namespace Welrera.Retail.SysPlugin.ViewModel
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;
    using Welrera.Retail.Services.Core.Biz;
    using Welrera.Retail.Services.Core.Utils;

    public class SyncSettingViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// These three flags are set by their commands before the task starts and cleared in the
        /// matching upload routine's finally block, so a second click while an upload runs is
        /// ignored.
        /// </summary>
        public bool IsVipSyncing { get { return isVipSyncing; } set { isVipSyncing = value; this.RaisePropertyChanged("IsVipSyncing"); } }
        public bool IsOrderSyncing { get { return isOrderSyncing; } set { isOrderSyncing = value; this.RaisePropertyChanged("IsOrderSyncing"); } }
        public bool IsWorkSyncing { get { return isWorkSyncing; } set { isWorkSyncing = value; this.RaisePropertyChanged("IsWorkSyncing"); } }

        public RelayCommand BtnPTypeSyncCommand { get; private set; }
        public RelayCommand BtnPaymentTypeSyncCommand { get; private set; }
        public RelayCommand BtnPTypeComboSyncCommand { get; private set; }
        public RelayCommand BtnStorePOSSyncCommand { get; private set; }
        public RelayCommand BtnCustomerSyncCommand { get; private set; }
        public RelayCommand BtnCustomerTypeSyncCommand { get; private set; }
        public RelayCommand BtnOperatorSyncCommand { get; private set; }
        public RelayCommand BtnConfigSyncCommand { get; private set; }
        public RelayCommand BtnPromoSyncCommand { get; private set; }
        public RelayCommand BtnVipPriceSyncCommand { get; private set; }
        public RelayCommand BtnCustomerAddSyncCommand { get; private set; }
        public RelayCommand BtnOrderAddSyncCommand { get; private set; }
        public RelayCommand BtnWorkShiftAddSyncCommand { get; private set; }

        private bool isVipSyncing = false;
        private bool isOrderSyncing = false;
        private bool isWorkSyncing = false;
        /// <summary>
        /// companyID and authToken are read once in the constructor and reused by every sync. Some
        /// routines instead read CurrentUser again at call time (UserID, StoreID, AuthToken).
        /// </summary>
        string companyID = string.Empty;
        string authToken = string.Empty;
        /// <summary>
        /// Built once in the constructor and shared by every download and upload; all data goes
        /// through fact.SyncData.
        /// </summary>
        SyncFactory fact;

        #region 增量管理


        /// <summary>
        /// Each caption also works as a busy marker: its routine returns early if the caption
        /// already equals its in-progress text. Changing either string without the other breaks
        /// that guard.
        /// </summary>
        string btnPTypeIncrementSyncContent = "商品";
        string btnPaymentTypeIncrementSyncContent = "支付方式";
        string btnPTypeComboIncrementSyncContent = "商品套餐";
        string btnStorePosIncrementSyncContent = "门店";
        string btnCustomerIncSyncContent = "会员信息";
        string btnCustomerTypeIncSyncContent = "会员类型";
        string btnOperatorIncSyncContent = "营业员";
        string btnConfigSyncContent = "系统配置";
        string btnPromoSyncContent = "套餐促销";
        string btnVipPriceSyncContent = "商品会员价";
        string logMessage;
        /// <summary>
        /// Separate field from btnCustomerIncSyncContent even though both start with the same text,
        /// so the upload and download guards do not affect each other.
        /// </summary>
        string btnCustomAddSyncContent = "会员信息";
        string btnOrderAddSyncContent = "零售单";
        string btnWorkShiftAddSyncContent = "交班记录";


        /// <summary>
        /// The constructor sets this to true. CommonIncrementSync passes its negation to SyncData,
        /// while CommonUploadSync passes it as is. With the default, downloads pass false and
        /// uploads pass true, except payment types, which always pass true.
        /// </summary>
        bool isIncSyncType = false;
        /// <summary>
        /// Only PTypeIncrementUpdate assigns this brush.
        /// </summary>
        Brush btnPTypeIncrementSyncbg;

        public string LogMessage
        {
            get { return logMessage; }
            set { logMessage = value; this.RaisePropertyChanged("LogMessage"); }
        }

        /// <summary>
        /// 报告信息
        /// </summary>
        /// <param name="message"></param>
        public void ReportMessage(string message)
        {
            // Each entry becomes "time  message" followed by CRLF and the whole previous log, so
            // the latest entry is at the top and earlier text is kept.
            LogMessage = string.Format("{0}  {1}\r\n{2}", DateTime.Now.ToString(), message, this.logMessage);
        }

        public bool IsIncSyncType
        {
            get
            {
                return isIncSyncType;
            }
            set
            {
                isIncSyncType = value;
                this.RaisePropertyChanged("IsIncSyncType");
            }
        }
        public Brush BtnPTypeIncrementSyncbg { get { return btnPTypeIncrementSyncbg; } set { btnPTypeIncrementSyncbg = value; this.RaisePropertyChanged("BtnPTypeIncrementSyncbg"); } }
        public string BtnPTypeIncrementSyncContent
        {
            get
            {

                return btnPTypeIncrementSyncContent;
            }
            set
            {
                btnPTypeIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPTypeIncrementSyncContent");
            }
        }
        public string BtnPaymentTypeIncrementSyncContent
        {
            get
            {
                return btnPaymentTypeIncrementSyncContent;
            }
            set
            {
                btnPaymentTypeIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPaymentTypeIncrementSyncContent");
            }
        }

        public string BtnPTypeComboIncrementSyncContent
        {
            get
            {
                return btnPTypeComboIncrementSyncContent;
            }
            set
            {
                btnPTypeComboIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPTypeComboIncrementSyncContent");
            }
        }

        public string BtnStorePosIncrementSyncContent
        {
            get
            {
                return btnStorePosIncrementSyncContent;
            }
            set
            {
                btnStorePosIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnStorePosIncrementSyncContent");
            }
        }
        public string BtnCustomerIncSyncContent
        {
            get
            {
                return btnCustomerIncSyncContent;
            }
            set
            {
                btnCustomerIncSyncContent = value;
                this.RaisePropertyChanged("BtnCustomerIncSyncContent");
            }
        }

        public string BtnCustomerTypeIncSyncContent
        {
            get
            {
                return btnCustomerTypeIncSyncContent;
            }
            set
            {
                btnCustomerTypeIncSyncContent = value;
                this.RaisePropertyChanged("BtnCustomerTypeIncSyncContent");
            }
        }

        public string BtnOperatorIncSyncContent
        {
            get
            {
                return btnOperatorIncSyncContent;
            }
            set
            {
                btnOperatorIncSyncContent = value;
                this.RaisePropertyChanged("BtnOperatorIncSyncContent");
            }
        }
        public string BtnConfigSyncContent
        {
            get
            {
                return btnConfigSyncContent;
            }
            set
            {
                btnConfigSyncContent = value;
                this.RaisePropertyChanged("BtnConfigSyncContent");
            }
        }
        public string BtnPromoSyncContent
        {
            get
            {
                return btnPromoSyncContent;
            }
            set
            {
                btnPromoSyncContent = value;
                this.RaisePropertyChanged("BtnPromoSyncContent");
            }
        }
        public string BtnVipPriceSyncContent
        {
            get
            {
                return btnVipPriceSyncContent;
            }
            set
            {
                btnVipPriceSyncContent = value;
                this.RaisePropertyChanged("BtnVipPriceSyncContent");
            }
        }


        public string BtnCustomAddSyncContent
        {
            get
            {
                return btnCustomAddSyncContent;
            }
            set
            {
                btnCustomAddSyncContent = value;
                this.RaisePropertyChanged("BtnCustomAddSyncContent");
            }
        }

        public string BtnOrderAddSyncContent
        {
            get
            {
                return btnOrderAddSyncContent;
            }
            set
            {
                btnOrderAddSyncContent = value;
                this.RaisePropertyChanged("BtnOrderAddSyncContent");
            }
        }

        public string BtnWorkShiftAddSyncContent
        {
            get
            {
                return btnWorkShiftAddSyncContent;
            }
            set
            {
                btnWorkShiftAddSyncContent = value;
                this.RaisePropertyChanged("BtnWorkShiftAddSyncContent");
            }
        }
        #endregion
        /// <summary>
        /// fact is built before RegisterCommand, so every command closure finds it ready.
        /// </summary>
        public SyncSettingViewModel()
        {
            companyID = Common.Business.CurrentAuthHelper.CurrentUser.CompanyID;
            authToken = Common.Business.CurrentAuthHelper.CurrentUser.AuthToken;
            fact = new SyncFactory(companyID, authToken);
            IsIncSyncType = true;
            RegisterCommand();
        }
        private void RegisterCommand()
        {
            //增量更新商品
            BtnPTypeSyncCommand = new RelayCommand(() =>
            {
                // The task is fire-and-forget; exceptions from each sync step are caught inside
                // CommonIncrementSync, so the routine still reaches its caption reset.
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    PTypeIncrementUpdate();
                });
            });

            //增量更新支付方式
            BtnPaymentTypeSyncCommand = new RelayCommand(() =>
            {
                // Unlike the other commands, this one waits for its task.
                System.Threading.Tasks.Task task1 = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    PaymentTypeIncrementUpdate();
                });
                // WaitAll blocks the thread that ran the command until the payment types are
                // refreshed, so the message below is sent only after the sync.
                System.Threading.Tasks.Task.WaitAll(task1);
                // Sends a "baseinfo" ModuleUpdate addressed to BillPlugin once the payment type
                // sync has ended, whatever its result.
                Common.Message.MessagerManager.SendMessage(new Common.Message.MainMessage()
                {
                    Type = Common.Message.MessageType.ModuleUpdate,
                    Sender = new Common.Message.PluginMessage()
                    {
                        Message = "baseinfo",
                        UniqueMark = "BillPlugin",
                    }
                });
            });

            //增量更新商品套餐
            BtnPTypeComboSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    PTypeComboIncrementUpdate();
                });
            });

            //增量更新门店POS
            BtnStorePOSSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    StorePOSIncrementUpdate();
                });
            });

            //增量更新会员信息
            BtnCustomerSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    CustomerUpdate();
                });
            });


            //增量更新会员类型
            BtnCustomerTypeSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    CustomerTypeUpdate();
                });
            });

            //增量更新营业员
            BtnOperatorSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    OperatorUpdate();
                });
            });

            //增量更新系统配置
            BtnConfigSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    SystemConfigUpdate();
                });

            });


            //增量更新套餐促销
            BtnPromoSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    SystemPromoUpdate();
                });
            });

            //增量更新商品会员价
            BtnVipPriceSyncCommand = new RelayCommand(() =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    VipPriceUpdate();
                });
            });

            //上传新建会员信息
            BtnCustomerAddSyncCommand = new RelayCommand(() =>
            {
                // Reads the field directly; it holds the same value as IsVipSyncing.
                if (isVipSyncing)
                {
                    return;
                }
                else
                {
                    // The flag is set before the task is queued, so a second click is rejected
                    // even before the upload begins.
                    IsVipSyncing = true;
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        CustomerAddUpload();
                    });
                }
            });

            //上传新建销售零售单
            BtnOrderAddSyncCommand = new RelayCommand(() =>
            {
                if (IsOrderSyncing)
                {
                    return;
                }
                else
                {
                    IsOrderSyncing = true;
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        OrderAddUpload();
                    });
                }
            });

            //上传新建交班记录
            BtnWorkShiftAddSyncCommand = new RelayCommand(() =>
            {
                if (IsWorkSyncing)
                {
                    return;
                }
                else
                {
                    IsWorkSyncing = true;
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        WorkShiftAddUpload();
                    });
                }
            });

        }

        private void PTypeIncrementUpdate()
        {
            string typeName = "商品";
            // Busy guard: the caption holds this text only while a product sync is running.
            if (BtnPTypeIncrementSyncContent.Equals("正在更新商品"))
            {
                return;
            }
            // Freezing lets a brush created on this background thread be used by the UI thread
            // that renders the bound button.
            var syncBg = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#4ea5e5"));
            syncBg.Freeze();
            BtnPTypeIncrementSyncbg = syncBg;
            BtnPTypeIncrementSyncContent = "正在更新商品";
            // Products sync first, then product property values. The second step runs even if the
            // first fails, because CommonIncrementSync catches its own errors.
            CommonIncrementSync(typeName, new PTypeBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));
            CommonIncrementSync("商品属性", new PTypePropValueBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction("商品属性", index, pcount);
            }));
            // The caption is restored on every path after the guard, since neither sync step lets
            // an exception escape.
            BtnPTypeIncrementSyncContent = typeName;
        }

        private void PaymentTypeIncrementUpdate()
        {
            string typeName = "支付方式";
            if (BtnPaymentTypeIncrementSyncContent.Equals("正在更新支付方式"))
            {
                return;
            }
            BtnPaymentTypeIncrementSyncContent = "正在更新支付方式";
            CommonIncrementSync(typeName, new PaymentTypeBiz(companyID, authToken));
            BtnPaymentTypeIncrementSyncContent = typeName;
        }
        private void PTypeComboIncrementUpdate()
        {
            string typeName = "商品套餐";
            if (BtnPTypeComboIncrementSyncContent.Equals("正在更新商品套餐"))
            {
                return;
            }
            BtnPTypeComboIncrementSyncContent = "正在更新商品套餐";
            CommonIncrementSync(typeName, new PTypeComboBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));
            BtnPTypeComboIncrementSyncContent = typeName;
        }

        private void StorePOSIncrementUpdate()
        {
            string typeName = "门店";
            // This in-progress text must stay equal to the text set a few lines below for the
            // guard to work.
            if (BtnStorePosIncrementSyncContent.Equals("正在更新门店POS信息"))
            {
                return;
            }
            BtnStorePosIncrementSyncContent = "正在更新门店POS信息";
            CommonIncrementSync(typeName, new StorePosBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));
            BtnStorePosIncrementSyncContent = typeName;
        }

        private void CustomerUpdate()
        {
            string typeName = "会员信息";
            // The in-progress text is formatted from typeName, for example "正在更新会员信息", matching
            // the caption set next.
            if (BtnCustomerIncSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnCustomerIncSyncContent = string.Format("正在更新{0}", typeName);

            // Card types and point rules are synced before customers, in this order, within a
            // single run.
            CommonIncrementSync("会员类型", new CardTypeBiz(companyID, authToken, (index, pcount) =>
                {
                    CommCallbackAction("会员类型", index, pcount);
                }));
            CommonIncrementSync("积分规则", new PointRuleBiz(companyID, authToken));
            CommonIncrementSync(typeName, new CustomerBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));
            BtnCustomerIncSyncContent = typeName;
        }

        private void CustomerTypeUpdate()
        {
            string typeName = "会员类型";
            if (BtnCustomerTypeIncSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnCustomerTypeIncSyncContent = string.Format("正在更新{0}", typeName);

            CommonIncrementSync(typeName, new CardTypeBiz(companyID, authToken, (index, pcount) =>
                {
                    CommCallbackAction(typeName, index, pcount);
                }));
            BtnCustomerTypeIncSyncContent = typeName;
        }

        private void OperatorUpdate()
        {
            string typeName = "营业员";
            if (BtnOperatorIncSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnOperatorIncSyncContent = string.Format("正在更新{0}", typeName);
            CommonIncrementSync(typeName, new EmployeeBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));
            BtnOperatorIncSyncContent = typeName;
        }

        private void SystemConfigUpdate()
        {
            string typeName = "系统配置";
            if (BtnConfigSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnConfigSyncContent = string.Format("正在更新{0}", typeName);
            // Nine syncs run one after another. This payment type step takes the forced true path
            // in CommonIncrementSync because the check there matches its label.
            CommonIncrementSync("支付方式", new PaymentTypeBiz(companyID, authToken));
            CommonIncrementSync("抹零规则", new CountChangeRuleBiz(companyID, authToken));
            CommonIncrementSync("积分规则", new PointRuleBiz(companyID, authToken));
            CommonIncrementSync("条码秤数据", new BarCodeScalePtypesBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction("条码秤数据", index, pcount);
            }));
            CommonIncrementSync("属性名称配置", new PTypePropBiz(companyID, authToken));
            CommonIncrementSync("用户权限", new LoginUserPermissionsBiz(companyID, authToken));
            // No progress callback is given, so this step only logs its start and result lines.
            CommonIncrementSync("用户权限范围", new ForbidInfoBiz(companyID, authToken, null));
            // The start and result messages use the label "商品权限范围", while page progress is
            // reported as "商品权限".
            CommonIncrementSync("商品权限范围", new PtypeLimitScopeBiz(companyID, authToken, (index, totalCount) =>
            {
                CommCallbackAction("商品权限", index, totalCount);
            }));
            // The system config entity itself is synced last, after all related lookups.
            CommonIncrementSync(typeName, new SysConfigBiz(companyID, authToken));


            BtnConfigSyncContent = typeName;
        }
        private void SystemPromoUpdate()
        {
            string typeName = "套餐促销";
            if (BtnPromoSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnPromoSyncContent = string.Format("正在更新{0}", typeName);
            // The promotion sync uses the store ID read from CurrentUser at this moment, not a
            // value stored in the view model.
            CommonIncrementSync("促销", new ErpPromotionBiz(companyID, authToken, Common.Business.CurrentAuthHelper.CurrentUser.StoreID, null));
            CommonIncrementSync("套餐", new PTypeComboBiz(companyID, authToken, null));

            BtnPromoSyncContent = typeName;
        }

        private void VipPriceUpdate()
        {
            string typeName = "商品会员价";
            if (BtnVipPriceSyncContent.Equals(string.Format("正在更新{0}", typeName)))
            {
                return;
            }
            BtnVipPriceSyncContent = string.Format("正在更新{0}", typeName);
            CommonIncrementSync("商品会员价", new VipPriceBiz(companyID, authToken, (index, pcount) =>
            {
                CommCallbackAction(typeName, index, pcount);
            }));

            BtnVipPriceSyncContent = typeName;
        }

        /// <summary>
        /// 上传新建会员信息
        /// </summary>
        private void CustomerAddUpload()
        {
            // The finally block clears IsVipSyncing on every path, including the early return and
            // any exception from the caption updates.
            try
            {
                string typeName = "会员信息";
                // Second guard after the command's flag check; it returns if the caption still
                // shows the upload-in-progress text.
                if (BtnCustomAddSyncContent.Equals(string.Format("正在上传{0}", typeName)))
                {
                    return;
                }
                BtnCustomAddSyncContent = string.Format("正在上传{0}", typeName);
                // Newly created customers are uploaded first, then edited customers. Each phase
                // logs page progress such as "当前2页，共5页".
                CommonUploadSync(typeName, new CustomerAddBiz(companyID, (currentPage, pageCount) =>
                {
                    string message = string.Format("正在上传{0},当前{1}页，共{2}页", typeName, currentPage, pageCount);
                    this.ReportMessage(message);
                }), "上传");


                // During the edit phase the caption shows the update text; the IsVipSyncing flag
                // still blocks a new run.
                BtnCustomAddSyncContent = string.Format("正在更新{0}", typeName);
                CommonUploadSync(typeName, new CustomerEditBiz(companyID, Common.Business.CurrentAuthHelper.CurrentUser.UserID, (currentPage, pageCount) =>
                {
                    string message = string.Format("正在更新{0},当前{1}页，共{2}页", typeName, currentPage, pageCount);
                    this.ReportMessage(message);
                }), "更新");
                BtnCustomAddSyncContent = typeName;
            }
            finally
            {
                IsVipSyncing = false;
            }

        }

        /// <summary>
        /// 上传新建零售单
        /// </summary>
        private void OrderAddUpload()
        {
            try
            {
                string typeName = "零售单";
                if (BtnOrderAddSyncContent.Equals(string.Format("正在上传{0}", typeName)))
                {
                    return;
                }
                BtnOrderAddSyncContent = string.Format("正在上传{0}", typeName);
                // Member consumption data is uploaded first. If that step throws, the error is
                // logged, the caption is restored and the order upload is skipped.
                try
                {
                    // This step uses the token read from CurrentUser now, not the authToken field
                    // captured in the constructor.
                    var bll = new VipMemberConsumeBiz(companyID, Common.Business.CurrentAuthHelper.CurrentUser.AuthToken);
                    bll.UploadOrdersVipData();
                }
                catch (Exception ex)
                {
                    ReportMessage(ex.Message);
                    BtnOrderAddSyncContent = typeName;
                    return;
                }
                // OrderAddBiz is given the company and user IDs but no token.
                CommonUploadSync(typeName, new OrderAddBiz(companyID, Common.Business.CurrentAuthHelper.CurrentUser.UserID, (currentPage, pageCount) =>
                {
                    string message = string.Format("正在上传{0},当前{1}页，共{2}页", typeName, currentPage, pageCount);
                    this.ReportMessage(message);
                }), "上传");
                BtnOrderAddSyncContent = typeName;
            }
            finally
            {
                // Cleared in every case, so the order button works again after success, failure or
                // the early returns above.
                IsOrderSyncing = false;
            }
        }

        /// <summary>
        /// 上传新建交班记录
        /// </summary>
        private void WorkShiftAddUpload()
        {
            try
            {
                string typeName = "交班记录";
                if (BtnWorkShiftAddSyncContent.Equals(string.Format("正在上传{0}", typeName)))
                {
                    return;
                }
                BtnWorkShiftAddSyncContent = string.Format("正在上传{0}", typeName);
                // Shift records are uploaded in one phase, and the callback reports page progress.
                CommonUploadSync(typeName, new WorkShiftAddBiz(companyID, Common.Business.CurrentAuthHelper.CurrentUser.UserID, (currentPage, pageCount) =>
                {
                    string message = string.Format("正在上传{0},当前{1}页，共{2}页", typeName, currentPage, pageCount);
                    this.ReportMessage(message);
                }), "上传");
                BtnWorkShiftAddSyncContent = typeName;
            }
            finally
            {
                IsWorkSyncing = false;
            }
        }

        /// <summary>
        /// When pcount is positive the page form is logged, for example index 2 and pcount 5 gives
        /// "当前第2页/共5页". When pcount is zero or negative, only the type name is logged.
        /// </summary>
        private void CommCallbackAction(string typeName, int index, int pcount)
        {
            if (pcount > 0)
            {
                ReportMessage(string.Format("正在更新{0},当前第{1}页/共{2}页", typeName, index, pcount));
            }
            else
            {
                ReportMessage(string.Format("正在更新{0}", typeName));
            }
        }

        /// <summary>
        /// Logs the start, checks connectivity, runs fact.SyncData and reports the outcome. Every
        /// exception is caught, logged and reported without rethrowing, so callers continue to
        /// their next step.
        /// </summary>
        private void CommonIncrementSync(string typeName, IBaseSyncBiz syncBiz)
        {
            try
            {
                ReportMessage(string.Format("开始更新{0}", typeName));
                if (ClientUtils.ServerConnected())
                {
                    SyncResultEntity resEntity = new SyncResultEntity();
                    // The choice depends on the label text: any call with the label "支付方式" always
                    // passes true, including the one from SystemConfigUpdate.
                    if (typeName == "支付方式")
                    {
                        resEntity = fact.SyncData(syncBiz, true); //支付方式全量更新
                    }
                    else
                    {
                        resEntity = fact.SyncData(syncBiz, !(IsIncSyncType));
                    }
                    // Checked after every sync, whatever the result, and logged in addition to the
                    // result message below.
                    if (syncBiz.ErrorCode == 40014)
                        ReportMessage("会员访问失败，请稍后重试");
                    // A year-end-closing message takes precedence over IsSuccessed: this branch
                    // logs a fixed notice instead of success or failure.
                    if (!string.IsNullOrWhiteSpace(resEntity.ResMessage) && resEntity.ResMessage.Contains("年结存中"))
                    {

                        ReportMessage(string.Format("本次未能执行更新,原因：{0}", "年结存中,不能更新数据,请稍后再试"));
                    }
                    else
                    {
                        if (resEntity.IsSuccessed)
                        {
                            ReportMessage(string.Format("更新{0}完成", typeName));
                            // Only a successful download raises a tip, and it is posted to the UI
                            // thread because this runs on a background task.
                            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                            {
                                Common.Message.TipMessageManager.ShowMessage(string.Format("更新{0}完成", typeName));
                            });

                        }
                        else
                        {
                            ReportMessage(string.Format("本次未能执行更新,原因：{0}", resEntity.ResMessage));
                        }
                    }
                }
                else
                {
                    ReportMessage("网络未连接,未能更新" + typeName);

                }
            }
            catch (Exception ex)
            {
                // Writes to the sync error log as well as the on-screen log.
                Common.Loger.WriteSyncErrorLog(string.Format("更新{0}失败", typeName), ex);
                ReportMessage(string.Format("更新{0}失败:", typeName) + ex.Message);
            }
        }

        /// <summary>
        /// 每类单独处理
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="syncBiz"></param>
        /// <param name="type"></param>
        private void CommonUploadSync(string typeName, IBaseSyncBiz syncBiz, string type)
        {
            // type is the verb shown in messages ("上传" or "更新"). Unlike downloads, IsIncSyncType
            // is passed without negation, and success raises no tip.
            try
            {
                if (ClientUtils.ServerConnected())
                {
                    ReportMessage(string.Format("开始{0}{1}", type, typeName));
                    SyncResultEntity resEntity = fact.SyncData(syncBiz, IsIncSyncType);
                    if (!string.IsNullOrWhiteSpace(resEntity.ResMessage) && resEntity.ResMessage.Contains("年结存中"))
                    {

                        ReportMessage(string.Format("本次未能执行上传,原因：{0}", "年结存中,不能上传数据,请稍后再试"));
                    }
                    else if (!string.IsNullOrWhiteSpace(resEntity.ResMessage) && resEntity.ResMessage.Contains("没有需要上传的数据"))
                    {
                        ReportMessage(resEntity.ResMessage);
                    }
                    else
                    {
                        if (resEntity.IsSuccessed)
                        {
                            ReportMessage(string.Format("{0}{1}完成", type, typeName));
                        }
                        else
                        {
                            ReportMessage(string.Format("{0}失败,原因：{1}", type, resEntity.ResMessage));
                        }
                    }
                }
                else
                {
                    // When offline, SyncData is never called and only this line is logged.
                    ReportMessage(string.Format("网络未连接,未能{0}数据", type));
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the calling upload routine still resets its caption.
                Common.Loger.WriteSyncErrorLog(string.Format("{0}{1}失败", type, typeName), ex);
                ReportMessage(string.Format("{0}{1}失败:", type, typeName) + ex.Message);
            }
        }



    }
}
