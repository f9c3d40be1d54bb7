/*
 * Drives the store's online-order screen for pickup and delivery orders: it fills the order-type,
 * status and search-type pickers from enum descriptions, loads orders for a date range, and runs
 * the pickup verification, delivery, courier shipment and stock-out transfer actions on chosen
 * rows. Every reload goes through CheckOrders, which checks the server connection and the date
 * range, builds a query and calls InitOrderNoticeData. That method fetches orders on a background
 * task through LoadOrdersData and then switches back to the UI thread to show the grid and start
 * an incremental sync. The view must assign the public grid, search box and date-picker fields,
 * because selection, select-all and date checks read those controls directly. Delivery runs on a
 * worker thread, which reports its failures to CompletedDeliver through the shared errorMsg field.
 */
#region using namespace
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Syncs;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
#endregion

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 订单通的视图模型，配送处理
    /// </summary>
    public class OrderNoticeViewModel : ViewModelBase
    {
        private delegate void ShowOrderData(bool isCompleted);
        private delegate void DeliverOrderData(bool isCompleted);
        /// <summary>
        /// Failure text from the last DeliverOrder run. It is written on the worker thread and read
        /// by CompletedDeliver on the UI thread; an empty value means every order succeeded.
        /// </summary>
        private string errorMsg = string.Empty;
        /// <summary>
        /// Tracks what the next CheckAll click will do: while false it checks every generated row
        /// checkbox, and while true it clears them. It flips on each call.
        /// </summary>
        public bool checkAllFlag = false;
        /// <summary>
        /// Date texts saved at query time and written back into the pickers by ShowOrderDataGrid
        /// after a load finishes. CheckOrders clears them when no date was picked.
        /// </summary>
        private string tmpStartTime = string.Empty;
        private string tmpEndTime = string.Empty;
        /// <summary>
        /// Host control; its Dispatcher carries the delivery result back to the UI thread in
        /// ConfirmDeliverOrders.
        /// </summary>
        private UserControl ui = null;
        /// <summary>
        /// The view assigns these controls. CheckAll, AddLstSelectedEntities, CheckTimeSpan,
        /// SelectedDateChanged and CheckOrders dereference the grid and date pickers without null
        /// checks.
        /// </summary>
        public DataGrid orderDataGrid = null;
        public TextBox txtOrderSearch = null;
        public DatePicker startDatePicker = null;
        public DatePicker endDatePicker = null;
        /// <summary>
        /// Recreated by every InitOrderNoticeData call and then used by LoadOrdersData on the
        /// background task.
        /// </summary>
        private OrderNoticeBiz orderBiz = null;

        public OrderNoticeViewModel(UserControl ui)
        {
            this.ui = ui;
            // Initial state matches the first order type, whose ID of 7 shows only the verify
            // button. SendTypeCommand switches these visibilities later.
            this.DeliverBtnTxt = "配送发货(F4)";
            this.IsEnableBtn = true;
            this.VerifyVisibility = Visibility.Visible;
            this.DeliverVisibility = Visibility.Collapsed;
            this.SendPostVisibility = Visibility.Collapsed;
            // The picker lists and their first selections are filled before the first load, so
            // later commands can read SelectedOrderStatus, SelectedOrderType and
            // SelectedSearchType. The initial load runs last and uses its built-in default query.
            this.SetGridColumnProp();
            this.InitOrderType();
            this.InitOrderStatus();
            this.InitOrderSearchType();
            this.RegisterMVVMCommand();
            this.InitOrderNoticeData();
        }

        /// <summary>
        /// App端是否需要模块属性栏显示
        /// </summary>
        private void SetGridColumnProp()
        {
            // Maps the first two product property definitions onto the two optional grid columns.
            // A title is shown only when its entity is Enabled, and any entities after the second
            // are ignored.
            PtypeBiz _biz = new PtypeBiz(CurrentAuthHelper.CurrentUser.CompanyID);
            IList<PTypePropEntity> _ptypePropList = _biz.GetPTypePropEntities();

            // Reset first so that an empty or null list leaves both columns hidden with blank
            // titles.
            Prop1Title = string.Empty;
            Prop2Title = string.Empty;
            Prop1Vis = Visibility.Collapsed;
            Prop2Vis = Visibility.Collapsed;

            if (_ptypePropList == null || _ptypePropList.Count == 0)
                return;

            int i = 0;
            foreach (var _propEntity in _ptypePropList)
            {
                if (i == 0)
                {
                    Prop1Title = _propEntity.Title;
                    Prop1Vis = _propEntity.Enabled ? Visibility.Visible : Visibility.Collapsed;
                }
                else if (i == 1)
                {
                    Prop2Title = _propEntity.Title;
                    Prop2Vis = _propEntity.Enabled ? Visibility.Visible : Visibility.Collapsed;
                }
                i++;
            }
        }

        /// <summary>
        /// 初始化订单状态
        /// </summary>
        private void InitOrderStatus()
        {
            int value = 0;
            object[] attributes = null;
            OrderStatusEntity orderNoticeTypeEntity = null;
            DescriptionAttribute desAttr = null;
            List<OrderStatusEntity> lstSendTypeEntity = new List<OrderStatusEntity>();
            // Builds one picker entry per enum member that carries a DescriptionAttribute. The
            // entry's ID is the member's integer value and its text is the description. Members
            // without the attribute are left out. The first entry becomes the default selection,
            // or null if no member qualifies.
            var te = typeof(OrderNoticeEnum);
            var fis = te.GetFields();
            foreach (var fi in fis)
            {
                // GetFields also returns the enum's instance backing field, whose type is the
                // underlying integer type. This filter keeps only the declared members.
                if (fi.FieldType != te)
                    continue;
                orderNoticeTypeEntity = new OrderStatusEntity();
                // The members are static, so the argument passed to GetValue is ignored. The
                // unboxing cast requires the enum's underlying type to be int.
                value = (int)fi.GetValue(fi.Name);
                orderNoticeTypeEntity.ID = value;
                attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length != 0)
                {
                    desAttr = attributes[0] as DescriptionAttribute;
                    orderNoticeTypeEntity.StatusName = desAttr.Description;
                    lstSendTypeEntity.Add(orderNoticeTypeEntity);
                }
            }
            this.OrderStatus = lstSendTypeEntity;
            this.SelectedOrderStatus = lstSendTypeEntity.FirstOrDefault();
        }

        /// <summary>
        /// 初始化配送类型
        /// </summary>
        private void InitOrderType()
        {
            int value = 0;
            object[] attributes = null;
            OrderTypeEntity orderNoticeTypeEntity = null;
            DescriptionAttribute desAttr = null;
            List<OrderTypeEntity> lstSendTypeEntity = new List<OrderTypeEntity>();
            // Same reflection pattern as InitOrderStatus. The IDs produced here are compared with
            // the literals 7 and 8 elsewhere in this class to tell pickup orders from delivery
            // orders.
            var te = typeof(OrderTypeEnum);
            var fis = te.GetFields();
            foreach (var fi in fis)
            {
                if (fi.FieldType != te)
                    continue;
                orderNoticeTypeEntity = new OrderTypeEntity();
                value = (int)fi.GetValue(fi.Name);
                orderNoticeTypeEntity.ID = value;
                attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length != 0)
                {
                    desAttr = attributes[0] as DescriptionAttribute;
                    orderNoticeTypeEntity.TypeName = desAttr.Description;
                    lstSendTypeEntity.Add(orderNoticeTypeEntity);
                }
            }
            this.OrderType = lstSendTypeEntity;
            this.SelectedOrderType = lstSendTypeEntity.FirstOrDefault();
        }

        /// <summary>
        /// 初始化查询类型
        /// </summary>
        private void InitOrderSearchType()
        {
            int value = 0;
            object[] attributes = null;
            OrderSearchTypeEntity orderSearchTypeEntity = null;
            DescriptionAttribute desAttr = null;
            List<OrderSearchTypeEntity> lstOrderSearchTypeEntity = new List<OrderSearchTypeEntity>();
            // Same reflection pattern. CheckOrders maps the resulting IDs 0, 1 and 2 to the
            // trade-id, mobile and buyer-name query types.
            var te = typeof(OrderSearchEnum);
            var fis = te.GetFields();
            foreach (var fi in fis)
            {
                if (fi.FieldType != te)
                    continue;
                orderSearchTypeEntity = new OrderSearchTypeEntity();
                value = (int)fi.GetValue(fi.Name);
                orderSearchTypeEntity.ID = value;
                attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes != null && attributes.Length != 0)
                {
                    desAttr = attributes[0] as DescriptionAttribute;
                    orderSearchTypeEntity.SearchTypeName = desAttr.Description;
                    lstOrderSearchTypeEntity.Add(orderSearchTypeEntity);
                }
            }
            this.SearchType = lstOrderSearchTypeEntity;
            this.SelectedSearchType = lstOrderSearchTypeEntity.FirstOrDefault();
        }

        /// <summary>
        /// 加载订单管理数据
        /// </summary>
        private void InitOrderNoticeData(EshopDeliverQueryParam para = null)
        {
            try
            {
                // Hides the grid, disables searching and the action buttons, and clears the detail
                // list while the load runs. ShowOrderDataGrid reverses all of this.
                this.TipMsgVisibility = Visibility.Visible;
                this.DataVisibility = Visibility.Collapsed;
                this.IsEnableSearch = false;
                this.IsEnableBtn = false;
                this.OrderDetailList = null;
                orderBiz = new OrderNoticeBiz();
                // A null argument comes only from the constructor. The default query asks for
                // unsent pickup orders (send type 7) of this store from midnight seven days ago
                // until now, and the matching date texts are stored so the pickers display that
                // range afterwards.
                if (para == null)
                {
                    para = new EshopDeliverQueryParam();
                    para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
                    para.ProcessStatus = EshopDeliveryProcessStatus.UnSent;
                    para.SendType = 7;
                    para.QueryType = EshopDeliveryQueryType.Mobile;
                    para.BeginTime = DateTime.Now.AddDays(-7).Date;
                    para.EndTime = DateTime.Now;
                    this.tmpStartTime = DateTime.Now.AddDays(-7).Date.ToShortDateString();
                    this.tmpEndTime = DateTime.Now.ToShortDateString();
                }
                TipMessageManager.ShowLoading("正在加载数据", false);
                // The query runs off the UI thread. The exception handler reports failures, and
                // then the second UI callback still runs, so the grid and buttons come back even
                // after an error.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        LoadOrdersData(para); //加载订单数据
                    }
                    catch (Exception ex)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            TipMessageManager.CloseLoading(false);
                            TipMessageManager.ShowMessage(ex.Message);
                        });
                    }
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // Runs on the UI thread. It writes the picker texts, so the pickers must
                        // be assigned by the time the first load completes.
                        ShowOrderDataGrid(true);
                        // An incremental sync starts after every load, whether or not the load
                        // succeeded.
                        new SyncOrderCont().IncrementSync();
                        TipMessageManager.CloseLoading(false);
                    });
                });
            }
            catch (Exception ex)
            {
                TipMessageManager.ShowMessage("订单通--【InitOrderNoticeData】异常,原因：" + ex.Message);
                Loger.WriteErrorLog("订单通--【InitOrderNoticeData】异常，原因：", ex);
            }
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private bool LoadOrdersData(EshopDeliverQueryParam para)
        {
            // The backend is queried with the status cleared so the unsent count can be taken over
            // all statuses. The requested status is then applied here in memory. Example: with
            // UnSent requested and a backend result of 10 orders, 4 of them unsent, OrderSendCount
            // becomes 4 and the grid shows those 4.
            var _lstOrderStatus = para.ProcessStatus;
            para.ProcessStatus = default(EshopDeliveryProcessStatus);
            List<EshopDeliverEntity> lstOrderEntity = orderBiz.GetOrdersByCondition(para);
            // A null result clears the grid and leaves OrderSendCount at its previous value.
            if (lstOrderEntity == null)
            {
                this.OrderList = null;
                return false;
            }
            else
            {
                OrderSendCount = lstOrderEntity.Where(p => p.ProcessStatus == EshopDeliveryProcessStatus.UnSent).Select(p => p).Count();
                // When the requested status is the enum's default value, no filtering is applied
                // and every returned order is kept.
                if (_lstOrderStatus != default(EshopDeliveryProcessStatus))
                {
                    lstOrderEntity = lstOrderEntity.Where(p => p.ProcessStatus == _lstOrderStatus).Select(p => p).ToList();
                }
                foreach (var item in lstOrderEntity)
                {
                    // Each order's payment is formatted to four decimal places before display, and
                    // the list is then sorted by Index.
                    item.BuyerPayment = item.BuyerPayment.GetDecimalFormat(4);
                }
                this.OrderList = lstOrderEntity.OrderBy(m => m.Index).ToList();
                return true;
            }
        }

        /// <summary>
        /// UI-thread half of a load. It puts the saved date texts back into the pickers and
        /// re-enables the grid, search and buttons. The argument is not read.
        /// </summary>
        private void ShowOrderDataGrid(bool isCompleted)
        {
            this.startDatePicker.Text = tmpStartTime;
            this.endDatePicker.Text = tmpEndTime;
            this.TipMsgVisibility = Visibility.Collapsed;
            this.DataVisibility = Visibility.Visible;
            this.IsEnableSearch = true;
            this.IsEnableBtn = true;
        }

        /// <summary>
        /// 注册MVVM命令
        /// </summary>
        private void RegisterMVVMCommand()
        {
            SelectedDateChangedCommand = new RelayCommand<object>((arg) =>
            {
                SelectedDateChanged(arg);
            });
            // The visible buttons follow the order type: 7 shows only verify, and 8 shows deliver
            // and courier shipment. Any other ID leaves the buttons as they were. The list then
            // reloads for the new type.
            SendTypeCommand = new RelayCommand<object>((arg) =>
            {
                IsHeaderChecked = false;
                var sendType = this.SelectedOrderType.ID;
                if (sendType == 7)
                {
                    this.VerifyVisibility = Visibility.Visible;
                    this.DeliverVisibility = Visibility.Collapsed;
                    this.SendPostVisibility = Visibility.Collapsed;
                }
                if (sendType == 8)
                {
                    this.DeliverVisibility = Visibility.Visible;
                    this.VerifyVisibility = Visibility.Collapsed;
                    this.SendPostVisibility = Visibility.Visible;
                }
                CheckOrders();
            });
            SearchTypeCommand = new RelayCommand<object>((arg) =>
            {
                IsHeaderChecked = false;
            });
            SearchOrderStatusCommand = new RelayCommand<object>((arg) =>
            {
                CheckOrders();
            });
            // Allows a two-month range for unsent orders and one month for every other status.
            // CheckOrders repeats this range check before querying.
            SendStatusSelectCommand = new RelayCommand<object>((arg) =>
            {
                int moth = 2;
                if (SelectedOrderStatus.ID != (int)EshopDeliveryProcessStatus.UnSent)
                    moth = 1;
                IsHeaderChecked = false;
                if (CheckTimeSpan(moth))
                {
                    CheckOrders();
                }
                else
                {
                    TipMessageManager.ShowMessage(string.Format("时间范围超过{0}个月，请重新选择时间范围！", moth));
                }
            });
            DataGridRowSelectedCommand = new RelayCommand<object>((arg) =>
            {
                DataGridRowSelected();
            });
            CheckAllCommand = new RelayCommand<object>((arg) =>
            {
                CheckAll();
            });
            VerifyDeliverCommand = new RelayCommand<object>((arg) =>
            {
                VerifyDeliver(arg);
            });
        }

        /// <summary>
        /// 处理配送或核销
        /// </summary>
        /// <param name="arg"></param>
        private void VerifyDeliver(object arg)
        {
            // The order actions need the server, so nothing runs offline.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("网店订单处理（自提/配送）在离线情况下不能使用！");
                return;
            }
            var lstSelEntities = new List<EshopDeliverEntity>();
            // Collects the checked rows up front. Only the "Deliver" branch uses them; the other
            // actions work on the highlighted row, OrderSelectedItem.
            AddLstSelectedEntities(lstSelEntities);
            int sendType = this.SelectedOrderType.ID;
            // The command parameter selects the action. "Verify" runs only for pickup type 7,
            // "Deliver" and "sendpost" only for delivery type 8, and "reverse" for any type. Any
            // other value does nothing.
            if (arg.ToString() == "Verify")
            {
                if (sendType == 7)
                {
                    this.Verify();
                }
            }
            else if (arg.ToString() == "Deliver")
            {
                if (sendType == 8)
                {
                    Deliver(lstSelEntities); //配送操作
                }
            }
            else if (arg.ToString() == "sendpost")
            {
                if (sendType == 8)
                {
                    this.SendPost();
                }
            }
            else if (arg.ToString() == "reverse")
            {
                this.Reverse();
            }
        }

        /// <summary>
        /// 是否全选标识
        /// </summary>
        private bool isHeaderChecked = false;

        /// <summary>
        /// Bound to the grid's header checkbox. Changing the type, search type or status resets it
        /// to false, but CheckAll keeps its own toggle in checkAllFlag.
        /// </summary>
        public bool IsHeaderChecked
        {
            get { return isHeaderChecked; }
            set { isHeaderChecked = value; RaisePropertyChanged("IsHeaderChecked"); }
        }

        private Visibility prop1Vis;

        /// <summary>
        /// 模块属性名称可见性
        /// </summary>
        public Visibility Prop1Vis
        {
            get { return prop1Vis; }
            set
            {
                prop1Vis = value;
                RaisePropertyChanged("Prop1Vis");
            }
        }

        private Visibility prop2Vis;

        /// <summary>
        /// 模块属性名称可见性
        /// </summary>
        public Visibility Prop2Vis
        {
            get { return prop2Vis; }
            set
            {
                prop2Vis = value;
                RaisePropertyChanged("Prop2Vis");
            }
        }

        /// <summary>
        /// 显示或隐藏CheckBox列
        /// </summary>
        private Visibility cbxColumnVisibility;

        /// <summary>
        ///显示或隐藏CheckBox列
        /// </summary>
        public Visibility CbxColumnVisibility
        {
            get { return cbxColumnVisibility; }
            set { cbxColumnVisibility = value; RaisePropertyChanged("CbxColumnVisibility"); }
        }

        /// <summary>
        /// 配送按钮可视性
        /// </summary>
        private Visibility deliverVisibility;

        /// <summary>
        /// 配送按钮可视性
        /// </summary>
        public Visibility DeliverVisibility
        {
            get { return deliverVisibility; }
            set { deliverVisibility = value; RaisePropertyChanged("DeliverVisibility"); }
        }

        /// <summary>
        /// 核销按钮可视性
        /// </summary>
        private Visibility verifyVisibility;

        /// <summary>
        /// 核销按钮可视性
        /// </summary>
        public Visibility VerifyVisibility
        {
            get { return verifyVisibility; }
            set { verifyVisibility = value; RaisePropertyChanged("VerifyVisibility"); }
        }

        private Visibility sendPostVisibility;
        /// <summary>
        /// 转发按钮可视性
        /// </summary>
        public Visibility SendPostVisibility
        {
            get { return sendPostVisibility; }
            set { sendPostVisibility = value; RaisePropertyChanged("SendPostVisibility"); }
        }

        private Visibility tipMsgVisibility;
        /// <summary>
        /// 提示消息可视性
        /// </summary>
        public Visibility TipMsgVisibility
        {
            get { return tipMsgVisibility; }
            set { tipMsgVisibility = value; RaisePropertyChanged("TipMsgVisibility"); }
        }

        private Visibility dataVisibility;
        /// <summary>
        /// 数据可视性
        /// </summary>
        public Visibility DataVisibility
        {
            get
            {
                return dataVisibility;
            }
            set
            {
                dataVisibility = value;
                RaisePropertyChanged("DataVisibility");
            }
        }

        /// <summary>
        /// 按钮是否可用
        /// </summary>
        private bool isEnableBtn;

        /// <summary>
        /// 按钮是否可用
        /// </summary>
        public bool IsEnableBtn
        {
            get { return isEnableBtn; }
            set { isEnableBtn = value; RaisePropertyChanged("IsEnableBtn"); }
        }

        /// <summary>
        /// 是否可用查询
        /// </summary>
        private bool isEnableSearch;

        /// <summary>
        /// 是否可用搜索
        /// </summary>
        public bool IsEnableSearch
        {
            get { return isEnableSearch; }
            set { isEnableSearch = value; RaisePropertyChanged("IsEnableSearch"); }
        }

        /// <summary>
        /// 配送按钮文本
        /// </summary>
        private string deliverBtnTxt;

        /// <summary>
        /// 配送按钮文本
        /// </summary>
        public string DeliverBtnTxt
        {
            get { return deliverBtnTxt; }
            set { deliverBtnTxt = value; RaisePropertyChanged("DeliverBtnTxt"); }
        }

        /// <summary>
        /// 配送的订单数
        /// </summary>
        private int orderSendCount;

        /// <summary>
        /// Number of unsent orders in the last query's time range, counted before the status
        /// filter, so it does not depend on the status selected.
        /// </summary>
        public int OrderSendCount
        {
            get { return orderSendCount; }
            set
            {
                orderSendCount = value;
                RaisePropertyChanged("OrderSendCount");
            }
        }

        /// <summary>
        /// 订单过滤条件
        /// </summary>
        private string orderFilter;

        /// <summary>
        /// Search text. CheckOrders trims it and sends it as the query filter, read according to
        /// the selected search type.
        /// </summary>
        public string OrderFilter
        {
            get { return orderFilter; }
            set
            {
                orderFilter = value;
                RaisePropertyChanged("OrderFilter");
            }
        }

        /// <summary>
        /// 订单选中的项
        /// </summary>
        private EshopDeliverEntity orderSelectedItem;

        /// <summary>
        /// The highlighted grid row. Verify, courier shipment and transfer act on it alone, and
        /// Deliver falls back to it when no suitable row is checked.
        /// </summary>
        public EshopDeliverEntity OrderSelectedItem
        {
            get { return orderSelectedItem; }
            set { orderSelectedItem = value; RaisePropertyChanged("OrderSelectedItem"); }
        }

        /// <summary>
        /// 订单的列表集合
        /// </summary>
        private List<EshopDeliverEntity> orderList;

        /// <summary>
        /// Grid source. LoadOrdersData replaces it from a background task, and it is set to null
        /// when the backend returns nothing.
        /// </summary>
        public List<EshopDeliverEntity> OrderList
        {
            get { return orderList; }
            set
            {
                orderList = value;
                RaisePropertyChanged("OrderList");
            }
        }

        /// <summary>
        /// 选择的搜索类型
        /// </summary>
        private OrderSearchTypeEntity selectedSearchType;

        /// <summary>
        /// 选择的搜索类型
        /// </summary>
        public OrderSearchTypeEntity SelectedSearchType
        {
            get { return selectedSearchType; }
            set
            {
                // The notification raised here names the SearchType list, not this property.
                selectedSearchType = value; RaisePropertyChanged("SearchType");
            }
        }

        /// <summary>
        /// 搜索类型集合
        /// </summary>
        private List<OrderSearchTypeEntity> searchType;

        /// <summary>
        /// 搜索类型集合
        /// </summary>
        public List<OrderSearchTypeEntity> SearchType
        {
            get { return searchType; }
            set { searchType = value; RaisePropertyChanged("SearchType"); }
        }

        /// <summary>
        /// 配送类型集合
        /// </summary>
        private List<OrderTypeEntity> orderType;

        /// <summary>
        /// 配送类型集合
        /// </summary>
        public List<OrderTypeEntity> OrderType
        {
            get { return orderType; }
            set { orderType = value; RaisePropertyChanged("OrderType"); }
        }

        /// <summary>
        /// 选中的配送类型
        /// </summary>
        private OrderTypeEntity selectedOrderType;

        /// <summary>
        /// 选中的配送类型
        /// </summary>
        public OrderTypeEntity SelectedOrderType
        {
            get { return selectedOrderType; }
            set { selectedOrderType = value; RaisePropertyChanged("SelectedOrderType"); }
        }

        /// <summary>
        /// 订单项集合
        /// </summary>
        private List<EshopDeliverDetailEntity> orderDetailList;

        /// <summary>
        /// 订单项集合
        /// </summary>
        public List<EshopDeliverDetailEntity> OrderDetailList
        {
            get { return orderDetailList; }
            set
            {
                orderDetailList = value;
                RaisePropertyChanged("OrderDetailList");
            }
        }

        private List<OrderStatusEntity> orderStatus;

        /// <summary>
        /// 订单状态集合
        /// </summary>
        public List<OrderStatusEntity> OrderStatus
        {
            get { return orderStatus; }
            set
            {
                orderStatus = value;
                RaisePropertyChanged("OrderStatus");
            }
        }

        private OrderStatusEntity selectedOrderStatus;

        /// <summary>
        /// 选择的订单状态
        /// </summary>
        public OrderStatusEntity SelectedOrderStatus
        {
            get { return selectedOrderStatus; }
            set
            {
                selectedOrderStatus = value;
                // The notification raised here uses a name that no property in this class has.
                RaisePropertyChanged("SearchOrderStatusSelect");
            }
        }

        private string prop1Title;

        public string Prop1Title
        {
            get { return prop1Title; }
            set
            {
                prop1Title = value;
                RaisePropertyChanged("Prop1Title");
            }
        }

        private string prop2Title;

        public string Prop2Title
        {
            get { return prop2Title; }
            set
            {
                prop2Title = value;
                RaisePropertyChanged("Prop2Title");
            }
        }

        public RelayCommand<object> CheckAllCommand { private set; get; }
        public RelayCommand<object> SelectedDateChangedCommand { private set; get; }
        public RelayCommand<object> SendTypeCommand { private set; get; }
        public RelayCommand<object> VerifyDeliverCommand { private set; get; }
        public RelayCommand<object> SearchTypeCommand { private set; get; }
        public RelayCommand<object> SearchOrderStatusCommand { private set; get; }
        public RelayCommand<object> SendStatusSelectCommand { private set; get; }
        public RelayCommand<object> DataGridRowSelectedCommand { private set; get; }

        /// <summary>
        /// 全选
        /// </summary>
        private void CheckAll()
        {
            // Walks the grid items and sets the checkbox named "cbx" in column 1's cell template.
            // Rows whose cell content has not been generated return null and are skipped, so their
            // checkboxes are left unchanged.
            CheckBox cbxTmp = null;
            object objTmp = null;
            ContentPresenter cp = null;
            FrameworkElement fe;
            var items = this.orderDataGrid.Items;
            foreach (var item in items)
            {
                fe = this.orderDataGrid.Columns[1].GetCellContent(item);
                if (fe != null)
                {
                    cp = fe as ContentPresenter;

                    // The checkbox is found by name inside the column's content template, so the
                    // template must contain an element named "cbx" and column 1 must stay the
                    // checkbox column.
                    objTmp = cp.ContentTemplate.FindName("cbx", fe);
                    cbxTmp = (CheckBox)objTmp;
                    cbxTmp.IsChecked = !checkAllFlag;
                }
            }
            checkAllFlag = !checkAllFlag;
        }

        /// <summary>
        /// 获取选中的实体
        /// </summary>
        /// <param name="lstSelectedEntities"></param>
        private void AddLstSelectedEntities(List<EshopDeliverEntity> lstSelectedEntities)
        {
            CheckBox cbxTmp = null;
            object objTmp = null;
            ContentPresenter cp = null;
            FrameworkElement fe = null;
            var items = this.orderDataGrid.Items;
            // Appends to the caller's list each grid item whose column-1 "cbx" checkbox is
            // checked. Rows without generated cell content are never added.
            foreach (var item in items)
            {
                fe = this.orderDataGrid.Columns[1].GetCellContent(item);
                if (fe != null)
                {
                    cp = fe as ContentPresenter;
                    objTmp = cp.ContentTemplate.FindName("cbx", fe);
                    cbxTmp = (CheckBox)objTmp;
                    if (cbxTmp.IsChecked.Value)
                    {
                        lstSelectedEntities.Add((EshopDeliverEntity)item);
                    }
                }
            }
        }

        /// <summary>
        /// 配送订单操作
        /// </summary>
        /// <param name="lstSelectedEntities"></param>
        private void Deliver(List<EshopDeliverEntity> lstSelectedEntities)
        {
            // Needs either at least one checked row or a highlighted row.
            if (!lstSelectedEntities.Any() && OrderSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择一条订单！");
                return;
            }
            bool isContinue = false;
            // The button shows progress and stays disabled until CompletedDeliver, or one of the
            // early exits below, restores its text and enables it.
            this.DeliverBtnTxt = "正在配送...";
            IsEnableBtn = false;
            // Only checked rows that are unsent delivery orders (type 8) are kept. If none
            // qualify, the highlighted row is used alone, provided it is unsent. If checked rows
            // exist but none qualify and no row is highlighted, the method returns without a
            // message.
            var lstTempOrders = lstSelectedEntities.Where(m => m.ProcessStatus == EshopDeliveryProcessStatus.UnSent && m.SendType == 8).ToList();
            if (lstTempOrders == null || !lstTempOrders.Any())
            {
                if (OrderSelectedItem == null)
                {
                    DeliverBtnTxt = "配送发货(F4)";
                    IsEnableBtn = true;
                    return;
                }
                if (OrderSelectedItem.ProcessStatus != EshopDeliveryProcessStatus.UnSent)
                {
                    TipMessageManager.ShowMessage("该订单已发货");
                    DeliverBtnTxt = "配送发货(F4)";
                    IsEnableBtn = true;
                    return;
                }
                // The highlighted row's type is not checked here. DeliverOrder later skips it if
                // it is not a delivery order.
                lstTempOrders.Add(OrderSelectedItem);
            }
            // A single cash-on-delivery order in the batch is enough to require confirmation for
            // the whole batch.
            foreach (var item in lstTempOrders)
            {
                if (item.IsCod == true)
                {
                    isContinue = true;
                    break;
                }
            }
            if (isContinue)
            {
                // The notice's callback stores the user's answer in the captured isContinue flag.
                // The close callback then reads it, cancelling and restoring the button, or going
                // on to deliver the batch.
                OrderConfirmNotice notice = new OrderConfirmNotice((result =>
                {
                    isContinue = result;
                }));
                PopWindowHelperNew.PopWindow(notice, 550, 300, "注意事项", new Action<bool>((res) =>
                {
                    if (!isContinue)
                    {
                        TipMessageManager.ShowMessage("取消配送订单操作！");
                        DeliverBtnTxt = "配送发货(F4)";
                        IsEnableBtn = true;
                        return;
                    }
                    ConfirmDeliverOrders(lstTempOrders);
                }));
            }
            else
            {
                ConfirmDeliverOrders(lstTempOrders);
            }
        }

        /// <summary>
        /// 缺货转单
        /// </summary>
        private void Reverse()
        {
            // Works only on the highlighted row, and only while it is unsent. On success the
            // transfer dialog's callback reloads the list, and closing the dialog moves focus back
            // to the search box.
            if (OrderSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择一条订单!");
                return;
            }
            if (OrderSelectedItem.ProcessStatus != EshopDeliveryProcessStatus.UnSent)
            {
                TipMessageManager.ShowMessage("该订单已发货");
                return;
            }
            ReverseGoods reverseGoods = new ReverseGoods((result) =>
            {
                TipMessageManager.ShowMessage("转单成功");
                CheckOrders();
            }, OrderSelectedItem);
            PopWindowHelperNew.PopWindow(reverseGoods, 580, 400, "缺货转单", new Action<bool>((res) =>
            {
                if (txtOrderSearch != null)
                    txtOrderSearch.Focus();
            }));
        }

        /// <summary>
        /// 快递发货
        /// </summary>
        private void SendPost()
        {
            // Same flow as Reverse, but it opens the courier shipment dialog.
            if (OrderSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择一条订单!");
                return;
            }
            if (OrderSelectedItem.ProcessStatus != EshopDeliveryProcessStatus.UnSent)
            {
                TipMessageManager.ShowMessage("该订单已发货");
                return;
            }
            SendGoods reverseGoods = new SendGoods((result) =>
            {
                TipMessageManager.ShowMessage("发货成功");
                CheckOrders();
            }, OrderSelectedItem);
            PopWindowHelperNew.PopWindow(reverseGoods, 520, 360, "快递发货", new Action<bool>((res) =>
            {
                if (txtOrderSearch != null)
                    txtOrderSearch.Focus();
            }));
        }

        /// <summary>
        /// 核销订单操作
        /// </summary>
        private void Verify()
        {
            // Checks that a row is highlighted, that it is unsent and that it is a pickup order.
            // For cash-on-delivery orders the user must confirm through the notice before the
            // verification dialog opens.
            if (!ArgValidation())
                return;
            bool isContinue = false;
            if (OrderSelectedItem.IsCod)
            {
                OrderConfirmNotice notice = new OrderConfirmNotice((result =>
                   {
                       isContinue = result;
                   }));
                PopWindowHelperNew.PopWindow(notice, 550, 300, "注意事项", new Action<bool>((res) =>
                {
                    if (!isContinue)
                    {
                        TipMessageManager.ShowMessage("取消核销订单操作！");
                        if (txtOrderSearch != null)
                            txtOrderSearch.Focus();
                        return;
                    }
                    ConfirmVerifyOrders();
                }));
            }
            else
            {
                ConfirmVerifyOrders();
            }
        }

        /// <summary>
        /// 参数验证
        /// </summary>
        /// <returns></returns>
        private bool ArgValidation()
        {
            // Each check shows its own message and stops at the first failure, so the user sees
            // only one reason.
            if (OrderSelectedItem == null)
            {
                TipMessageManager.ShowMessage("请选择一条订单!");
                return false;
            }
            if (OrderSelectedItem.ProcessStatus != EshopDeliveryProcessStatus.UnSent)
            {
                TipMessageManager.ShowMessage("选择的订单已发货!");
                return false;
            }
            if (OrderSelectedItem.SendType != 7)
            {
                TipMessageManager.ShowMessage("请选择自提类型订单!");
                return false;
            }
            return true;
        }

        /// <summary>
        /// DataGridRow选中事件
        /// </summary>
        private void DataGridRowSelected()
        {

            if (OrderSelectedItem == null)
            {
                return;
            }
            // Shows the highlighted order's lines: Price, SettleTotal and Qty are formatted to
            // four decimals and the lines are sorted by Index. An empty row selection leaves the
            // previous details on screen.
            var lstOrderDetail = OrderSelectedItem.Details.ToList();
            if (lstOrderDetail == null)
            {
                return;
            }
            foreach (var item in lstOrderDetail)
            {
                item.Price = item.Price.GetDecimalFormat(4);
                item.SettleTotal = item.SettleTotal.GetDecimalFormat(4);
                item.Qty = item.Qty.GetDecimalFormat(4);
            }
            var returnDetail = lstOrderDetail.OrderBy(m => m.Index).ToList();
            OrderDetailList = returnDetail;
        }

        /// <summary>
        /// 日期下拉选择事件
        /// </summary>
        /// <param name="arg"></param>
        private void SelectedDateChanged(object arg)
        {
            // Picking an end date while no start date is set clears the end date.
            if (string.IsNullOrEmpty(this.startDatePicker.Text.Trim()) && arg.ToString() == "end")
            {
                this.endDatePicker.Text = string.Empty;
                TipMessageManager.ShowMessage("请先选择开始时间！");
            }
            else if (arg.ToString() == "start" && !string.IsNullOrEmpty(this.startDatePicker.Text.Trim()))
            {
                DateTime endDate;
                // On a new start date, the range is checked against any end date that parses.
                // Example: with an end date on the 20th of a month, the earliest start allowed is
                // the 21st two months earlier; an earlier start is cleared.
                DateTime startDate = Convert.ToDateTime(this.startDatePicker.Text);
                if (DateTime.TryParse(this.endDatePicker.Text, out endDate))
                {
                    DateTime mintEndDate = endDate.AddMonths(-2).AddDays(1);
                    if (startDate < mintEndDate)
                    {
                        TipMessageManager.ShowMessage("选择的时间范围超过2个月，请重新选择!");
                        this.startDatePicker.Text = string.Empty;
                        return;
                    }
                }
                // Limits the end picker's calendar to the allowed window: up to two months less a
                // day for unsent orders, and one month less a day otherwise. An end date earlier
                // than the new start is cleared.
                this.endDatePicker.DisplayDateStart = startDate;
                if (SelectedOrderStatus.ID == (int)EshopDeliveryProcessStatus.UnSent)
                {
                    this.endDatePicker.DisplayDateEnd = startDate.AddMonths(2).AddDays(-1);
                }
                else
                {
                    this.endDatePicker.DisplayDateEnd = startDate.AddMonths(1).AddDays(-1);
                }
                if (DateTime.TryParse(this.endDatePicker.Text, out endDate))
                {
                    if (startDate > endDate)
                    {
                        this.endDatePicker.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// 时间范围验证
        /// </summary>
        /// <param name="mt"></param>
        /// <returns></returns>
        private bool CheckTimeSpan(int mt)
        {
            // Returns true when either picker is empty, so an empty range never blocks a query.
            // Otherwise whole days between the dates may not exceed 62 for mt 2 or 31 for anything
            // else. Example: an end date 63 days after the start fails the two-month limit.
            int days = 31;
            if (mt == 2)
                days = 62;
            bool isMore = true;
            if (string.IsNullOrEmpty(this.startDatePicker.Text) || string.IsNullOrEmpty(this.endDatePicker.Text))
            {
                return isMore;
            }
            var startDate = Convert.ToDateTime(this.startDatePicker.Text);
            var endDate = Convert.ToDateTime(this.endDatePicker.Text);
            isMore = (endDate - startDate).Days <= days;
            return isMore;
        }

        /// <summary>
        /// 确认配送订单操作
        /// </summary>
        /// <param name="lstEntities"></param>
        private void ConfirmDeliverOrders(List<EshopDeliverEntity> lstEntities)
        {
            DeliverOrderData deliverData = new DeliverOrderData(CompletedDeliver);
            // DeliverOrder is evaluated as the Invoke argument, so it runs on this background
            // thread. Its result is then handed to CompletedDeliver on the UI thread, and the
            // worker waits until that finishes. The background flag lets the process exit while a
            // delivery is still running.
            Thread t = new Thread(() => { ui.Dispatcher.Invoke(deliverData, DeliverOrder(lstEntities)); });
            t.IsBackground = true;
            t.Start();
        }

        /// <summary>
        /// 确认核销监听
        /// </summary>
        private void ConfirmVerifyOrders()
        {
            // Opens the pickup verification dialog for the highlighted order. A successful result
            // reloads the list after a short pause and starts an incremental sync; a failure only
            // shows a message.
            var verifiion = new OrderVerificationNew(OrderSelectedItem, (backArg) =>
                {
                    if (backArg)
                    {
                        Thread.Sleep(500);
                        CheckOrders();
                        TipMessageManager.ShowMessage("核销成功！");
                        new SyncOrderCont().IncrementSync();
                    }
                    else
                    {
                        TipMessageManager.ShowMessage("核销失败！");
                    }
                });
            PopWindowHelperNew.PopWindow(verifiion, 600, 400, "自提核销", new Action<bool>((args) =>
            {
                if (txtOrderSearch != null)
                    txtOrderSearch.Focus();
            }), false, typeof(OrderNoticeNew));
        }

        /// <summary>
        /// 订单配送完成
        /// </summary>
        /// <param name="isDone"></param>
        private void CompletedDeliver(bool isDone)
        {
            // Runs on the UI thread, so the 500 ms pause holds the screen before the reload. The
            // result is decided only by errorMsg; the isDone argument is not read.
            Thread.Sleep(500);
            this.DeliverBtnTxt = "配送发货(F4)";
            IsEnableBtn = true;
            if (string.IsNullOrEmpty(errorMsg))
            {
                CheckOrders();
                new SyncOrderCont().IncrementSync();
                TipMessageManager.ShowMessage("配送完成！");
            }
            else
            {
                TipMessageManager.ShowMessage(errorMsg);
            }
        }

        /// <summary>
        /// 订单配送--订单发货
        /// </summary>
        /// <param name="lstSelectedEntities"></param>
        private bool DeliverOrder(List<EshopDeliverEntity> lstSelectedEntities)
        {
            try
            {
                // An empty batch is recorded as an error so CompletedDeliver reports it.
                if (lstSelectedEntities == null || !lstSelectedEntities.Any())
                {
                    Loger.WriteErrorLog("订单通--配送时无订单数据！");
                    errorMsg = "订单通--配送时无订单数据！";
                    return false;
                }
                OrderNoticeBiz orderBiz = null;
                EshopDeliverSendParam para = null;
                string failMsg = string.Empty;
                foreach (var entity in lstSelectedEntities)
                {
                    // Skipping orders here keeps the batch limited to unsent delivery orders, even
                    // when Deliver added the highlighted row without checking its type.
                    if (entity.ProcessStatus != EshopDeliveryProcessStatus.UnSent || entity.SendType != 8)
                    {
                        //不是未处理或不是配送的订单不操作
                        continue;
                    }
                    para = new EshopDeliverSendParam();
                    para.QR = string.Empty;
                    para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
                    para.TradeId = entity.TradeId;
                    para.SendType = entity.SendType;
                    para.UserName = CurrentAuthHelper.CurrentUser.UserName;
                    // Each order waits 500 ms before its backend call, so a batch of n orders
                    // takes at least n half-seconds.
                    Thread.Sleep(500);
                    orderBiz = new OrderNoticeBiz();
                    // Messages of failed orders are collected, so after the loop errorMsg holds
                    // every failure. CompletedDeliver decides success from this field alone.
                    string msg;
                    // The delivery itself is sent through the biz layer's OrderVerify call, with
                    // an empty QR value and the current store and user.
                    var isSuccess = orderBiz.OrderVerify(para, out msg);
                    if (!isSuccess)
                    {
                        // Example: if orders A and C fail, A with no message and C with "x", the
                        // result is "A：配送失败" and "C：x" on separate lines, and the method returns
                        // false.
                        failMsg += entity.TradeId + "：" + (string.IsNullOrEmpty(msg) ? "配送失败" : msg) + "\r\n";
                    }
                }
                errorMsg = failMsg.Trim();
                return string.IsNullOrEmpty(errorMsg);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("订单通--【DeliverOrder】异常:", ex);
                // Any exception stops the rest of the batch. Orders already sent stay delivered,
                // and only the exception text is reported.
                errorMsg = "订单通--【DeliverOrder】异常:" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// 点击查询指定订单
        /// </summary>
        private void CheckOrders()
        {
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("网店订单处理（自提/配送）在离线情况下不能使用！");
                return;
            }
            // The status ID is used both as the range limit selector (two months for unsent, one
            // month otherwise) and, cast back to the enum, as the status sent to the query.
            int key = this.SelectedOrderStatus.ID;
            int mState = 2;
            if (key != (int)EshopDeliveryProcessStatus.UnSent)
            {
                mState = 1;
            }
            if (!CheckTimeSpan(mState))
            {
                TipMessageManager.ShowMessage(string.Format("时间范围超过{0}个月，请重新选择时间范围！", mState));
                return;
            }
            EshopDeliverQueryParam para = new EshopDeliverQueryParam();
            para.StoreId = CurrentAuthHelper.CurrentUser.StoreID;
            para.ProcessStatus = (EshopDeliveryProcessStatus)key;
            para.SendType = SelectedOrderType.ID;
            if (OrderFilter != null)
                this.OrderFilter = this.OrderFilter.Trim();
            para.FilterStr = OrderFilter;
            // Search type IDs 0, 1 and 2 choose the field matched by the filter. Any other ID
            // leaves QueryType at its default value.
            switch (this.SelectedSearchType.ID)
            {
                case 0:
                    para.QueryType = EshopDeliveryQueryType.TradeId;
                    break;
                case 1:
                    para.QueryType = EshopDeliveryQueryType.Mobile;
                    break;
                case 2:
                    para.QueryType = EshopDeliveryQueryType.BuyerName;
                    break;
            }
            try
            {
                // With both pickers empty, the query covers midnight seven days ago until now. The
                // saved picker texts are cleared so the pickers stay empty after the reload.
                para.BeginTime = DateTime.Now.AddDays(-7).Date;   //默认时间范围：当前时间前推7天
                para.EndTime = DateTime.Now;
                tmpEndTime = string.Empty;
                tmpStartTime = string.Empty;
                // A single picked date is rejected. Both dates or neither are required.
                if (!string.IsNullOrEmpty(this.startDatePicker.Text) && string.IsNullOrEmpty(this.endDatePicker.Text))
                {
                    TipMessageManager.ShowMessage("请选择结束时间！");
                    return;
                }
                if (string.IsNullOrEmpty(this.startDatePicker.Text) && !string.IsNullOrEmpty(this.endDatePicker.Text))
                {
                    TipMessageManager.ShowMessage("请选择开始时间！");
                    return;
                }
                if (!string.IsNullOrEmpty(this.startDatePicker.Text))
                {
                    tmpStartTime = this.startDatePicker.Text;
                    para.BeginTime = Convert.ToDateTime(this.startDatePicker.Text);
                }
                if (!string.IsNullOrEmpty(this.endDatePicker.Text))
                {
                    tmpEndTime = this.endDatePicker.Text;
                    // The end date is stretched to the last second of its day, so orders from that
                    // whole day are included.
                    para.EndTime = Convert.ToDateTime(this.endDatePicker.Text).AddDays(1).AddSeconds(-1);
                }

                // Hands the prepared query to the shared loader. Because para is not null, the
                // loader keeps these values instead of its defaults.
                InitOrderNoticeData(para);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("订单通--【CheckOrders】异常：", ex);
                TipMessageManager.ShowMessage("订单通--【CheckOrders】异常：" + ex.Message);
            }
        }
    }
}
