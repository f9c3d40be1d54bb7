/*
 * Backs a data-repair page whose commands start background tasks. These tasks upload member,
 * retail-order and shift records, or run a local order repair, and each step writes a timestamped
 * line into LogMessage for the view. Each upload path sets its own busy flag on the UI thread and
 * swaps its button text to an "in progress" label. It then hands a business object to
 * CommonUploadSync, which checks the connection and calls the shared SyncFactory, and finally
 * restores the label and clears the flag in a finally block. The order repair goes through
 * CommonFix instead and is guarded only by its button text. Company ID, token and factory are read
 * once in the constructor and shared by every run.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.DataImp;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;

namespace Welrera.Retail.SysPlugin.ViewModel
{
    /// <summary>
    /// 数据修复
    /// </summary>
    public class DataFixViewModel:ViewModelBase
    {
        /// <summary>
        /// Read once in the constructor and passed to every business object built on this page, so
        /// a company change after construction is not seen here.
        /// </summary>
        private string companyID; //当前登录公司ID
        private string authToken;//登录时记录的token
        /// <summary>
        /// Used only by CommonUploadSync; CommonFix calls its business object directly and never
        /// goes through the factory.
        /// </summary>
        private SyncFactory fact;

        /// <summary>
        /// 是否正在上传会员
        /// </summary>
        private bool isVipSyncing = false;
        /// <summary>
        /// 是否正在上传零售单
        /// </summary>
        private bool isOrderSyncing = false;
        /// <summary>
        /// 是否正在上传交班
        /// </summary>
        private bool isWorkSyncing = false;

        #region 绑定MVVM属性
        /// <summary>
        /// The setter raises change notification by a literal name, so renaming the property
        /// without the string leaves bindings stale. The flag is checked and set on the UI thread
        /// by the command handlers, and reset on the worker thread in each upload method's finally
        /// block.
        /// </summary>
        public bool IsVipSyncing
        {
            get { return isVipSyncing; }
            set
            {
                isVipSyncing = value;
                this.RaisePropertyChanged("IsVipSyncing");
            }
        }

        public bool IsOrderSyncing
        {
            get { return isOrderSyncing; }
            set
            {
                isOrderSyncing = value;
                this.RaisePropertyChanged("IsOrderSyncing");
            }
        }

        public bool IsWorkSyncing
        {
            get { return isWorkSyncing; }
            set
            {
                isWorkSyncing = value;
                this.RaisePropertyChanged("IsWorkSyncing");
            }
        }

        /// <summary>
        /// Built only by ReportMessage, which reads this backing field so the newest line can be
        /// put in front of the old text.
        /// </summary>
        private string logMessage;
        public string LogMessage
        {
            get { return logMessage; }
            set
            {
                logMessage = value;
                this.RaisePropertyChanged("LogMessage");
            }
        }

        private bool isIncSyncType;
        public bool IsIncSyncType
        {
            get { return isIncSyncType; }
            set
            {
                isIncSyncType = value;
                this.RaisePropertyChanged("IsIncSyncType");
            }
        }
        /// <summary>
        /// Set only by PTypeIncrementUpdate, which freezes the brush first because it is created on
        /// a worker thread.
        /// </summary>
        private System.Windows.Media.Brush btnPTypeIncrementSyncbg;

        public System.Windows.Media.Brush BtnPTypeIncrementSyncbg
        {
            get { return btnPTypeIncrementSyncbg; }
            set
            {
                btnPTypeIncrementSyncbg = value;
                this.RaisePropertyChanged("BtnPTypeIncrementSyncbg");
            }
        }
        /// <summary>
        /// The initial texts are the idle labels. The worker methods compare the current text with
        /// their "in progress" form to refuse a second run, then write typeName back when done.
        /// </summary>
        private string btnPTypeIncrementSyncContent = "商品";
        public string BtnPTypeIncrementSyncContent
        {
            get { return btnPTypeIncrementSyncContent; }
            set
            {
                btnPTypeIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPTypeIncrementSyncContent");
            }
        }
        private string btnPaymentTypeIncrementSyncContent = "支付方式";

        public string BtnPaymentTypeIncrementSyncContent
        {
            get { return btnPaymentTypeIncrementSyncContent; }
            set
            {
                btnPaymentTypeIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPaymentTypeIncrementSyncContent");
            }
        }
        private string btnPTypeComboIncrementSyncContent = "商品套餐";

        public string BtnPTypeComboIncrementSyncContent
        {
            get { return btnPTypeComboIncrementSyncContent; }
            set
            {
                btnPTypeComboIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnPTypeComboIncrementSyncContent");
            }
        }
        private string btnStorePosIncrementSyncContent = "门店";

        public string BtnStorePosIncrementSyncContent
        {
            get { return btnStorePosIncrementSyncContent; }
            set
            {
                btnStorePosIncrementSyncContent = value;
                this.RaisePropertyChanged("BtnStorePosIncrementSyncContent");
            }
        }
        private string btnCustomerIncSyncContent = "会员信息";

        public string BtnCustomerIncSyncContent
        {
            get { return btnCustomerIncSyncContent; }
            set
            {
                btnCustomerIncSyncContent = value;
                this.RaisePropertyChanged("BtnCustomerIncSyncContent");
            }
        }
        private string btnCustomerTypeIncSyncContent = "会员类型";

        public string BtnCustomerTypeIncSyncContent
        {
            get { return btnCustomerTypeIncSyncContent; }
            set
            {
                btnCustomerTypeIncSyncContent = value;
                this.RaisePropertyChanged("BtnCustomerTypeIncSyncContent");
            }
        }
        private string btnOperatorIncSyncContent = "营业员";

        public string BtnOperatorIncSyncContent
        {
            get { return btnOperatorIncSyncContent; }
            set
            {
                btnOperatorIncSyncContent = value;
                this.RaisePropertyChanged("BtnOperatorIncSyncContent");
            }
        }
        private string btnConfigSyncContent = "系统配置";

        public string BtnConfigSyncContent
        {
            get { return btnConfigSyncContent; }
            set
            {
                btnConfigSyncContent = value;
                this.RaisePropertyChanged("BtnConfigSyncContent");
            }
        }
        private string btnPromoSyncContent = "套餐促销";

        public string BtnPromoSyncContent
        {
            get { return btnPromoSyncContent; }
            set
            {
                btnPromoSyncContent = value;
                this.RaisePropertyChanged("BtnPromoSyncContent");
            }
        }
        private string btnVipPriceSyncContent = "商品会员价";

        public string BtnVipPriceSyncContent
        {
            get { return btnVipPriceSyncContent; }
            set
            {
                btnVipPriceSyncContent = value;
                this.RaisePropertyChanged("BtnVipPriceSyncContent");
            }
        }

        /// <summary>
        /// Same initial text as BtnCustomerIncSyncContent, but only this property is read and
        /// written by CustomerAddUpload.
        /// </summary>
        private string btnCustomAddSyncContent = "会员信息";

        public string BtnCustomAddSyncContent
        {
            get { return btnCustomAddSyncContent; }
            set
            {
                btnCustomAddSyncContent = value;
                this.RaisePropertyChanged("BtnCustomAddSyncContent");
            }
        }

        private string btnOrderAddSyncContent = "零售单";

        public string BtnOrderAddSyncContent
        {
            get { return btnOrderAddSyncContent; }
            set
            {
                btnOrderAddSyncContent = value;
                this.RaisePropertyChanged("BtnOrderAddSyncContent");
            }
        }

        private string btnWorkShiftAddSyncContent = "交班记录";

        public string BtnWorkShiftAddSyncContent
        {
            get { return btnWorkShiftAddSyncContent; }
            set
            {
                btnWorkShiftAddSyncContent = value;
                this.RaisePropertyChanged("BtnWorkShiftAddSyncContent");
            }
        }

        #endregion

        #region 命令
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

        #endregion

        /// <summary>
        /// Reads CurrentAuthHelper.CurrentUser directly, so a user must already be logged in when
        /// this view model is created.
        /// </summary>
        public DataFixViewModel()
        {
            companyID = CurrentAuthHelper.CurrentUser.CompanyID;
            this.authToken = CurrentAuthHelper.CurrentUser.AuthToken;
            // The token is captured once here. The sync factory built from it is used for every
            // upload made from this page.
            fact = new SyncFactory(companyID,this.authToken);
            // IsIncSyncType is passed to every SyncData call.
            IsIncSyncType = true;
            RegisterCommand();
        }

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegisterCommand()
        {
            this.BtnPTypeSyncCommand = new RelayCommand(() =>
            {
                // This command has no busy flag. Instead, PTypeIncrementUpdate checks the button
                // text, so it relies on that text to block a second run.
                Task.Factory.StartNew(() =>
                {
                    this.PTypeIncrementUpdate();
                });
            });
            this.BtnCustomerAddSyncCommand = new RelayCommand(() =>
            {
                if(isVipSyncing)
                { 
                }
                else
                {
                    // The flag is set on the UI thread before the task starts, so a quick second
                    // click sees it and does nothing.
                    IsVipSyncing = true;
                    // StartNew runs the upload on a thread-pool thread, so every property change
                    // made inside CustomerAddUpload is raised off the UI thread.
                    Task.Factory.StartNew(() =>
                    {
                        this.CustomerAddUpload();
                    });
                }
            }); 
            // Same busy-flag pattern as the member upload but with its own flag, so member, order
            // and shift uploads can run at the same time.
            this.BtnOrderAddSyncCommand = new RelayCommand(() =>
            {
                if (IsOrderSyncing)
                {}
                else {  
                    IsOrderSyncing = true; 
                    Task.Factory.StartNew(() =>
                    {
                        this.OrderAddUpload();
                    });
                }
            });
            this.BtnWorkShiftAddSyncCommand = new RelayCommand(() =>
            {
                if (IsWorkSyncing)
                {
                    
                }
                else { 
                    IsWorkSyncing = true;
                    Task.Factory.StartNew(() =>
                    {
                        this.WorkShiftAddUpload();
                    });
                }
            });
        }

        /// <summary>
        /// 单据数据修复
        /// </summary>
        private void PTypeIncrementUpdate()
        {
            // Used both as the log prefix and as the label the button is left with after the run.
            var typeName = "单据";
            // A second run is refused by comparing the exact button text. Changing this string in
            // one place but not the other would turn off that guard.
            if (BtnPTypeIncrementSyncContent.Equals("正在更新单据")) return;

            // A frozen brush can be read by the UI thread even though this method runs on a worker
            // thread.
            var bg = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#4ea5e5"));
            bg.Freeze();
            BtnPTypeIncrementSyncbg = bg;
            BtnPTypeIncrementSyncContent = "正在更新单据";

            // CommonFix logs and swallows any exception, so the label below is reset whether the
            // repair succeeds or fails. Progress messages from OrderFix pass through
            // CommCallbackAction.
            this.CommonFix(typeName, new OrderFix(companyID, msg => CommCallbackAction(typeName, msg)));

            // The label ends as "单据" rather than the initial "商品", and the blue background set
            // above stays in place.
            BtnPTypeIncrementSyncContent =typeName;
        }

        /// <summary>
        /// 会员信息上传更新
        /// </summary>
        private void CustomerAddUpload()
        {
            try
            {
                var typeName = "会员信息";
                if (BtnCustomAddSyncContent.Equals($"正在上传{typeName}"))//防止重复点击情况
                {
                    // Returning from inside the try still runs the finally block, so IsVipSyncing
                    // is cleared on this path too.
                    return;
                }
                BtnCustomAddSyncContent = $"正在上传{typeName}";
                //上传
                this.CommonUploadSync(typeName, new CustomerAddBiz(companyID, (int currentPage, int pageCount) =>
                {
                    // The callback gets the current page and the total page count; for page 2 of 5
                    // it logs "正在上传会员信息,当前2页，共5页".
                    var msg = $"正在上传{typeName},当前{currentPage}页，共{pageCount}页";
                    ReportMessage(msg);
                }), "上传");
                //更新
                BtnCustomAddSyncContent = $"正在更新{typeName}";
                // The edit pass always follows the add pass, because CommonUploadSync reports
                // failures instead of throwing. Unlike the add pass, it also needs the current
                // user's ID.
                this.CommonUploadSync(typeName, new CustomerEditBiz(companyID, CurrentAuthHelper.CurrentUser.UserID, (int currentPage, int pageCount) =>
                {
                    var msg = $"正在更新{typeName},当前{currentPage}页，共{pageCount}页";
                    ReportMessage(msg);
                }), "更新");
                // With the text back at its idle value, the guard above lets the next run through.
                BtnCustomAddSyncContent = typeName;
            }
            finally {//完成
                // Clearing the flag in finally re-enables the command even if an exception escapes
                // the upload calls.
                IsVipSyncing = false;
            }
        }
        /// <summary>
        /// 零售单上传更新
        /// </summary>
        private void OrderAddUpload()
        {
            try
            {
                var typeName = "零售单";
                if (BtnOrderAddSyncContent.Equals($"正在上传{typeName}"))
                {
                    return;
                }
                BtnOrderAddSyncContent = $"正在上传{typeName}";
                try
                {
                    // VIP consumption data for orders is uploaded before the orders themselves.
                    // This uses the token read from the current user at this moment, not the one
                    // stored by the constructor.
                    VipMemberConsumeBiz memberBll = new VipMemberConsumeBiz(companyID, CurrentAuthHelper.CurrentUser.AuthToken);
                    memberBll.UploadOrdersVipData();
                }
                catch (Exception exVip)
                {
                    // If that step throws, the message is logged, the label is restored and the
                    // order upload is skipped; the finally block still clears IsOrderSyncing.
                    ReportMessage(exVip.Message);
                    BtnOrderAddSyncContent = typeName;
                    return;
                }
                //上传
                this.CommonUploadSync(typeName, new OrderAddBiz(companyID, CurrentAuthHelper.CurrentUser.UserID, (int currentPage, int pageCount) =>
                {
                    var msg = $"正在上传{typeName},当前{currentPage}页，共{pageCount}页";
                    // Same page-progress format as the member upload, e.g. "正在上传零售单,当前1页，共3页".
                    ReportMessage(msg);
                }), "上传");
                // Reached after CommonUploadSync returns, whatever its result, because it catches
                // its own exceptions.
                BtnOrderAddSyncContent = typeName;
            }
            finally
            {//完成
                IsOrderSyncing = false;
            }
        }
        /// <summary>
        /// 交班记录上传更新
        /// </summary>
        private void WorkShiftAddUpload()
        {
            try
            {
                var typeName = "交班记录";
                if (BtnWorkShiftAddSyncContent.Equals($"正在上传{typeName}"))
                {
                    // The finally block runs after this return and clears IsWorkSyncing.
                    return;
                }
                BtnWorkShiftAddSyncContent = $"正在上传{typeName}";
                //上传
                this.CommonUploadSync(typeName, new WorkShiftAddBiz(companyID, CurrentAuthHelper.CurrentUser.UserID, (int currentPage, int pageCount) =>
                {
                    var msg = $"正在上传{typeName},当前{currentPage}页，共{pageCount}页";
                    ReportMessage(msg);
                }), "上传");
                BtnWorkShiftAddSyncContent = typeName;
            }
            finally
            {
                // Resetting here pairs with the set in the command handler, which runs before the
                // task starts.
                IsWorkSyncing = false;//完成
            }
        }

        /// <summary>
        /// Prefixes each progress message from OrderFix with the type being updated.
        /// </summary>
        private void CommCallbackAction(string typeName, string msg)
        {
            // For typeName "单据" and msg "x", this logs "正在更新单据:x".
            ReportMessage($"正在更新{typeName}:{msg}");
        }

        /// <summary>
        /// 公用简单数据处理
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="datBiz"></param>
        private void CommonFix(string typeName, IData datBiz)
        {
            try
            {
                // Unlike CommonUploadSync, no server connection check is made before the business
                // object runs.
                this.ReportMessage($"开始处理{typeName}");
                //数据处理
                datBiz.Invoke();
            }
            catch (Exception ex)
            {
                // The exception goes to the sync error log and to the on-screen log, then is
                // swallowed so the caller always continues.
                Loger.WriteSyncErrorLog($"处理{typeName}失败", ex);
                this.ReportMessage($"chuli{typeName}失败:" + ex.Message);
            }

        }
        /// <summary>
        /// 公用上传数据
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="syncBiz"></param>
        /// <param name="type">类型 上传/更新</param>
        private void CommonUploadSync(string typeName, IBaseSyncBiz syncBiz, string type)
        {
            // Nothing is sent when the server is unreachable. Only the log records this.
            try
            {
                // The connection is checked once per call, just before SyncData; the later steps
                // are not repeated if it drops during the upload.
                if (ClientUtils.ServerConnected())//网络已连接
                {
                    this.ReportMessage($"开始{type}{typeName}");
                    //数据处理
                    SyncResultEntity result = fact.SyncData(syncBiz, IsIncSyncType);
                    // The message is matched on the year-end-balancing and "nothing to upload"
                    // texts before IsSuccessed is checked. Those two cases get their own log line
                    // whatever the success flag says.
                    if (!string.IsNullOrWhiteSpace(result.ResMessage) && result.ResMessage.Contains("年结存中"))
                    {
                        // The server's own ResMessage is replaced here by a fixed explanatory
                        // text.
                        this.ReportMessage($"本次未能执行上传,原因：{"年结存中,不能上传数据,请稍后再试"}");
                    }
                    else if (!string.IsNullOrWhiteSpace(result.ResMessage) && result.ResMessage.Contains("没有需要上传的数据"))
                    {
                        // This case passes the server's message through unchanged.
                        this.ReportMessage(result.ResMessage);
                    }
                    else
                    {
                        // Reached only when ResMessage is blank or matches neither text above. A
                        // blank message with IsSuccessed false logs "上传失败,原因：" with nothing after
                        // it.
                        if (result.IsSuccessed)
                        {
                            this.ReportMessage($"{type}{typeName}完成");
                        }
                        else
                        {
                            this.ReportMessage($"{type}失败,原因：{result.ResMessage}");
                        }
                    }
                }
                else
                {
                    this.ReportMessage($"网络未连接,未能{type}数据");
                }
            }
            catch (Exception ex)
            {
                // Covers exceptions from the connection check and from SyncData alike; none
                // reaches the calling upload method.
                Loger.WriteSyncErrorLog($"{type}{typeName}失败", ex);
                this.ReportMessage($"{type}{typeName}失败:" + ex.Message);
            }
        }
        /// <summary>
        /// 显示消息
        /// </summary>
        public void ReportMessage(string message)
        {//新消息放在最前面
            // Newest line first. If the log holds "A" and message is "B", the result is "<time>
            // B\r\nA", with the time formatted by DateTime.ToString in the current culture.
            LogMessage = $"{DateTime.Now.ToString()}  {message}\r\n{logMessage}";
        }

    }
}
