/*
 * Backs a WPF list screen for allot orders: a view model plus two value converters, one for
 * quantities and one for confirmation state. On construction, the view model reads the current
 * user's ids and enables buttons from the server connection state. It then builds the
 * confirmation-status choices from the Description attributes of ConfirmStatusEnum and starts a
 * background load of orders, after which the UI thread sets a default date range and runs an
 * incremental sync. The search and status commands share CheckAllotOrders, which reads date text
 * from picker controls the view places in public fields, queries AllotOrderManagerBiz on a worker
 * task and selects the first result. The open command checks a permission before showing the plan
 * window, and passes the selected order when editing.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Syncs;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 数量转换器
    /// </summary>
    [ValueConversion(typeof(decimal), typeof(string))]
    public class QtyConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="value">当前绑定的值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域信息</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero displays as an empty cell, so ConvertBack must accept empty text; any other
            // quantity is formatted through StringUtils.GetDecimalFormat with 4 as its second
            // argument.
            decimal dcmQty = (decimal)value;
            if (dcmQty == decimal.Zero)
            {
                return string.Empty;
            }
            return StringUtils.GetDecimalFormat(dcmQty, 4);
        }

        /// <summary>
        /// 向后转换方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string strQty = (value != null ? value.ToString() : null) ?? "";
            if (string.IsNullOrEmpty(strQty))
            {
                // Empty input converts back to a decimal zero, mirroring Convert where zero is
                // shown as empty.
                return 0m;
            }
            // Non-empty text is parsed with System.Convert.ToDecimal, which uses the current
            // thread culture; for example "3.5" yields 3.5m, and text that is not a number throws
            // FormatException.
            return System.Convert.ToDecimal(strQty);
        }

        #endregion
    }

    ///<summary>
    /// 调拨单ViewModel
    ///</summary>
    public class AllotOrderViewModel : ViewModelBase
    {
        #region 字段属性相关
        /// <summary>
        /// Every command is created in RegisterMVVMCommand, so they stay null until the constructor
        /// reaches its last step, and the private setters keep the view from replacing them.
        /// </summary>
        public RelayCommand<object> AllotOrderSelectedItemCommand { get; private set; }
        public RelayCommand<object> SearchAllotOrderCommand { get; private set; }

        public RelayCommand<object> StartDateChangedCommand { get; private set; }

        public RelayCommand<object> OpenAllotPlanWindow { get; private set; }

        public RelayCommand<object> ConfirmStatusCommand { get; private set; }
        /// <summary>
        /// Control references the view assigns directly; the date logic reads and writes their
        /// Text, and txtOrderNumber receives focus after searches and selection changes. The
        /// pickers must be set before InitAllotOrderDatas' UI callback or any command that reads
        /// them runs.
        /// </summary>
        public TextBox txtOrderNumber = null;
        public DatePicker startDatePicker = null;
        public DatePicker endDatePicker = null;
        /// <summary>
        /// Filled by InitUserInfo from the current user and left empty when there is none; both are
        /// passed to PermissionHelper before the plan window opens.
        /// </summary>
        private string companyId = string.Empty;
        private string creatorId = string.Empty;

        /// <summary>
        /// Set once in the constructor from the server connection state; nothing else in this class
        /// changes it.
        /// </summary>
        private bool isEnabledBtn = false;
        /// <summary>
        /// 启用按钮标记
        /// </summary>
        public bool IsEnabledBtn
        {
            get { return isEnabledBtn; }
            set
            {
                isEnabledBtn = value;
                RaisePropertyChanged("IsEnabledBtn");
            }
        }

        private string orderNumber = null;
        /// <summary>
        /// 调拨单号
        /// </summary>
        public string OrderNumber
        {
            get
            {
                return orderNumber;
            }
            set
            {
                orderNumber = value;
                RaisePropertyChanged("OrderNumber");
            }
        }


        /// <summary>
        /// Choices built by InitConfirmStatus, one per ConfirmStatusEnum member that carries a
        /// Description.
        /// </summary>
        private List<ConfirmStatusEntity> confirmStatus = null;
        /// <summary>
        /// 确认状态
        /// </summary>
        public List<ConfirmStatusEntity> ConfirmStatus
        {
            get
            {
                return confirmStatus;
            }
            set
            {
                confirmStatus = value;
                RaisePropertyChanged("ConfirmStatus");
            }
        }

        /// <summary>
        /// Reset to the first order after a load that returns orders; the OpenAllot branch does
        /// nothing while it is null.
        /// </summary>
        private DlyndxEntity allotOrderSelectedItem = null;
        /// <summary>
        /// 调拨单当前选中项
        /// </summary>
        public DlyndxEntity AllotOrderSelectedItem
        {
            get { return allotOrderSelectedItem; }
            set
            {
                allotOrderSelectedItem = value;
                RaisePropertyChanged("AllotOrderSelectedItem");
            }
        }

        private List<DlyndxEntity> allotOrderList = null;
        /// <summary>
        /// 调拨单集合
        /// </summary>
        public List<DlyndxEntity> AllotOrderList
        {
            get { return allotOrderList; }
            set
            {
                allotOrderList = value;
                RaisePropertyChanged("AllotOrderList");
            }
        }

        private ConfirmStatusEntity selectConfirmStatus;
        /// <summary>
        /// 选中的确认状态
        /// </summary>
        public ConfirmStatusEntity SelectConfirmStatus
        {
            get { return selectConfirmStatus; }
            set
            {
                selectConfirmStatus = value;
                RaisePropertyChanged("SelectConfirmStatus");
            }
        }
        #endregion


        /// <summary>
        ///     构造函数
        /// </summary>
        public AllotOrderViewModel()
        {
            // Order matters: the user ids are read before the commands that use them exist, and
            // InitConfirmStatus sets the SelectConfirmStatus that CheckAllotOrders dereferences.
            // InitAllotOrderDatas only starts a task, so the constructor returns before the orders
            // arrive.
            InitUserInfo();
            InitBtnStatus();
            InitConfirmStatus();
            InitAllotOrderDatas();
            RegisterMVVMCommand();
        }

        /// <summary>
        /// 初始化按钮控制
        /// </summary>
        private void InitBtnStatus()
        {
            IsEnabledBtn = ClientUtils.ServerConnected();
        }
        /// <summary>
        /// 初始化用户信息
        /// </summary>
        private void InitUserInfo()
        {
            var currentUser = CurrentAuthHelper.CurrentUser;
            if (currentUser != null)
            {
                companyId = currentUser.CompanyID;
                creatorId = currentUser.UserID;
            }
        }

        /// <summary>
        /// 初始化调拨单数据
        /// </summary>
        private void InitAllotOrderDatas()
        {
            TipMessageManager.ShowLoading("正在加载数据", false);
            // The query runs on a worker task and the list and selection properties are assigned
            // from that task; only the picker, sync and loading-overlay work is posted back to the
            // UI thread.
            Task.Factory.StartNew(() =>
            {
                var allotOrderBiz = new AllotOrderManagerBiz();
                // The first load passes no dates, status ID 0 and no order number, which is the
                // same shape CheckAllotOrders uses for status 0 when both pickers are empty.
                AllotOrderList = allotOrderBiz.GetAllotOrders(null, null, 0, null);
                //设置默认选中项
                if (AllotOrderList != null)
                {
                    AllotOrderSelectedItem = AllotOrderList.FirstOrDefault();
                }
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    //日期赋初始值
                    startDatePicker.Text = DateTime.Now.AddDays(-7).Date.ToShortDateString();
                    // The default range runs from seven days before today to today, written as
                    // text in the current culture's short date format.
                    endDatePicker.Text = DateTime.Now.ToShortDateString();
                    //新增时候需同步当前客户端调拨单数据到服务器端
                    new SyncOrderCont().IncrementSync();
                    // The loading overlay shown before the task started is closed here, after the
                    // sync call returns on the UI thread.
                    TipMessageManager.CloseLoading(false);
                });
            });
        }

        /// <summary>
        /// 初始化确认状态
        /// </summary>
        private void InitConfirmStatus()
        {
            var index = 0;
            object[] attrobject;
            ConfirmStatusEntity confirmStatus = null;
            DescriptionAttribute attribute;
            var confirmStatusList = new List<ConfirmStatusEntity>();
            var type = typeof(ConfirmStatusEnum);
            // GetFields on an enum type returns the members as static fields plus the instance
            // field that holds the underlying value; the FieldType check below skips that instance
            // field.
            var fieldinfos = type.GetFields();
            foreach (var field in fieldinfos)
            {
                if (field.FieldType != type)
                {
                    continue;
                }
                confirmStatus = new ConfirmStatusEntity();
                // GetValue ignores its object argument for static fields, and the boxed enum
                // unboxes to its underlying int, so ID is the member's numeric value.
                index = (int)field.GetValue(field.Name);
                confirmStatus.ID = index;
                attrobject = field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                // Members without a Description are left out of the list.
                if (attrobject == null || attrobject.Length == 0)
                {
                    continue;
                }
                attribute = (DescriptionAttribute)attrobject[0];
                confirmStatus.StatusName = attribute.Description;
                confirmStatusList.Add(confirmStatus);
            }
            ConfirmStatus = confirmStatusList;
            // The first entry built becomes the default selection, or null if no member has a
            // Description.
            SelectConfirmStatus = confirmStatusList.FirstOrDefault();
        }

        /// <summary>
        ///     绑定命令
        /// </summary>
        private void RegisterMVVMCommand()
        {
            AllotOrderSelectedItemCommand = new RelayCommand<object>((args) =>
            {
                // Moves focus back to the order-number box whenever the selection command fires,
                // if the view has supplied the box.
                if (txtOrderNumber != null)
                {
                    txtOrderNumber.Focus();
                }
            });

            SearchAllotOrderCommand = new RelayCommand<object>((args)=>
            {
                CheckAllotOrders();
            });

            StartDateChangedCommand = new RelayCommand<object>((args) =>
            {
                // The argument names which picker changed, "start" or "end". An end date picked
                // while the start is blank is refused and the end text is cleared.
                if (string.IsNullOrEmpty(startDatePicker.Text.Trim()) && args.ToString() == "end")
                {
                    TipMessageManager.ShowMessage("请先选择开始时间！");
                    endDatePicker.Text = string.Empty;
                    return;
                }
                if (args.ToString() == "start" && !string.IsNullOrEmpty(startDatePicker.Text.Trim()))
                {
                    var ST = new DateTime?(Convert.ToDateTime(startDatePicker.Text)); //开始日期
                    // Blocks end dates earlier than the start in the calendar. An end that is
                    // already before the new start is cleared, while an equal date is kept because
                    // only ST > result clears it.
                    endDatePicker.DisplayDateStart = new DateTime?(ST.Value);//结束日期最小值为开始日期
                    DateTime result;
                    if (DateTime.TryParse(endDatePicker.Text, out result))
                    {
                        if (ST > result)
                        {
                            endDatePicker.Text = string.Empty;
                        }
                    }
                }
            });

            OpenAllotPlanWindow = new RelayCommand<object>((args) =>
            {
                // Only the arguments "NewAllot" and "OpenAllot" do anything; null or any other
                // value is ignored.
                if (args!= null&&args.ToString() == "NewAllot")//新增调拨单
                {
                    // Each branch checks its own permission code for the current user and company
                    // before showing the plan window, and the edit branch also passes the selected
                    // order.
                    if (!PermissionHelper.IsHasPermission(creatorId, companyId, 2201))
                    {
                        TipMessageManager.ShowMessage("您没有新增调拨单的权限！");
                        return;
                    }
                    PluginWindowHelper.Show("AllotOrderPlanNew", "调拨计划单", MessageType.BILL);
                }
                else if (args!= null && args.ToString() == "OpenAllot")//修改调拨单
                {
                    if (!PermissionHelper.IsHasPermission(creatorId, companyId, 2202))
                    {
                        TipMessageManager.ShowMessage("您没有修改调拨单的权限！");
                        return;
                    }
                    if (AllotOrderSelectedItem == null)
                    {
                        return;
                    }
                    PluginWindowHelper.Show("AllotOrderPlanNew", "调拨计划单", MessageType.BILL, AllotOrderSelectedItem);
                }
            });

            ConfirmStatusCommand = new RelayCommand<object>((args) =>
            {
                CheckAllotOrders();
            });
        }

        /// <summary>
        /// 检查调拨单
        /// </summary>
        private void CheckAllotOrders()
        {
            // Offline use is refused up front, before any picker is read.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("调拨管理在离线情况下不能使用！");
                return;
            }
            try
            {
                // A start without an end stops the search. An end without a start is allowed and
                // gets the seven-day default start below.
                if (!string.IsNullOrEmpty(startDatePicker.Text.Trim()) && string.IsNullOrEmpty(endDatePicker.Text.Trim()))
                {
                    TipMessageManager.ShowMessage("请选择结束时间！");
                    return;
                }
                //datepicker 取值操作  start
                DateTime? ST = (string.IsNullOrEmpty(startDatePicker.Text.Trim())) ?
                    DateTime.Now.AddDays(-7) : Convert.ToDateTime(startDatePicker.Text.Trim());
                DateTime? ET = (string.IsNullOrEmpty(endDatePicker.Text.Trim())) ?
                    DateTime.Now : Convert.ToDateTime(endDatePicker.Text.Trim());
                if (SelectConfirmStatus.ID == 0)
                {
                    ST = string.IsNullOrEmpty(startDatePicker.Text.Trim())
                        ? (DateTime?)null
                        : Convert.ToDateTime(startDatePicker.Text.Trim());
                    ET = string.IsNullOrEmpty(endDatePicker.Text.Trim())
                        ? (DateTime?)null
                        : Convert.ToDateTime(endDatePicker.Text.Trim());
                }
                //datepicker 取值操作  end
                TipMessageManager.ShowLoading("正在加载数据", false);
                Task.Factory.StartNew(() =>
                {
                    var allotOrderBiz = new AllotOrderManagerBiz();
                    // ST, ET, the status and OrderNumber are captured by the lambda. The selection
                    // is reset only when the result holds at least one order, so an empty result
                    // leaves the previous selection in place.
                    AllotOrderList = allotOrderBiz.GetAllotOrders(ST, ET, SelectConfirmStatus.ID, OrderNumber);
                    //设置默认选中项
                    if (AllotOrderList != null && AllotOrderList.Any())
                    {
                        AllotOrderSelectedItem = AllotOrderList.FirstOrDefault();
                    }
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        TipMessageManager.CloseLoading(false);
                    });
                });
            }
            catch (Exception ex)
            {
                // The catch covers the synchronous part, chiefly Convert.ToDateTime on picker
                // text; the query inside the started task runs after this method returns and is
                // outside this try.
                TipMessageManager.ShowMessage("查询出错！");
                Loger.WriteErrorLog("调拨单--查询出错：" + ex.Message);
            }
            // Reached after a search is started or an error is caught; the early returns above
            // skip it.
            if (txtOrderNumber != null)
            {
                txtOrderNumber.Focus();
            }
        }
    }

    /// <summary>
    /// 确认状态转换器
    /// </summary>
    [ValueConversion(typeof(bool), typeof(string))]
    public class ConfirmAllotConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// 转换方法
        /// </summary>
        /// <param name="value">当前绑定的值</param>
        /// <param name="targetType">目标类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域信息</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // True shows the Description of ConfirmStatusEnum.Confirmed, and false shows that of
            // Unconfirmed.
            bool  status = (bool)value;
            if (status)
            {
                return GetAttributeInfo(ConfirmStatusEnum.Confirmed);
            }
            return GetAttributeInfo(ConfirmStatusEnum.Unconfirmed);
        }

        /// <summary>
        /// 向后转换方法
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null is treated as empty text; any text not equal to the Confirmed description maps
            // back to false.
            string orderStatus = (value != null ? value.ToString() : null) ?? "";
            if (orderStatus!= GetAttributeInfo(ConfirmStatusEnum.Confirmed))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取枚举值的描述
        /// </summary>
        /// <typeparam name="T">枚举对象</typeparam>
        /// <param name="t">枚举值</param>
        /// <returns>描述</returns>
        private string GetAttributeInfo<T>(T t)
        {
            if (t == null)
            {
                return string.Empty;
            }
            var strInfo = string.Empty;
            var type = typeof(T);
            // Looks up the member's field by the name that ToString gives and reads its first
            // DescriptionAttribute; a member without one yields an empty string.
            var enuminfo = type.GetField(t.ToString());
            var attrobject = enuminfo.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attrobject != null && attrobject.Length > 0)
            {
                var attribute = (DescriptionAttribute)attrobject[0];
                strInfo = attribute.Description;
            }
            return strInfo;
        }
        #endregion
    }
}
