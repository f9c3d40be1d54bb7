/*
 * Backs a WPF list page of planned inbound and outbound bills. The constructor fills the filter
 * choices, creates the two commands and starts a first load with no request. Searching validates
 * the filter fields, builds a GetTransBillRequest and passes it to InitOrderInOutData, which
 * checks the connection, shows a loading tip and runs LoadOrdersData on a background task. That
 * task replaces OrderList, numbers its rows and selects the first one. Opening the selected bill
 * sends a page message carrying a detail view, whose callback may drop a row from the list and
 * start an incremental sync.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.View;
using System.Collections;
using Welrera.Retail.Services.Core.Syncs;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class OrderInOutListModel : GalaSoft.MvvmLight.ViewModelBase
    {
        public bool checkAllFlag = false;
        private string tmpStartTime = string.Empty;
        private string tmpEndTime = string.Empty;
        public DataGrid orderDataGrid = null;
        /// <summary>
        /// Public so the view can hand in its controls; txtNumber must be set before a detail
        /// page's callback runs, because the callback calls Focus on it.
        /// </summary>
        public TextBox txtNumber = null;
        //绑定查询单号文本
        private string number = string.Empty;
        //绑定单据类型
        private int searchOrderType = 0;
        //绑定 查询状态
        private int searchAuditState = 0;
        //开始时间
        private string dateBegin;
        //结束时间
        private string dateEnd;
        //控制
        public RelayCommand<object> DoSearchCommand { get; private set; }

        public RelayCommand<object> DoCheckCommand { get; private set; }

        public string Number
        {
            get { return number; }
            set
            {
                number = value;
                RaisePropertyChanged("Number");
            }
        }
        public int SearchOrderType
        {
            get { return searchOrderType; }
            set
            {
                searchOrderType = value;
                RaisePropertyChanged("SearchOrderType");
            }
        }

        public int SearchAuditState
        {
            get { return searchAuditState; }
            set
            {
                searchAuditState = value;
                RaisePropertyChanged("SearchAuditState");
            }
        }

        public string DateBegin
        {
            get { return dateBegin; }
            set { dateBegin = value; RaisePropertyChanged("DateBegin"); }
        }

        public string DateEnd
        {
            get { return dateEnd; }
            set { dateEnd = value; RaisePropertyChanged("DateEnd"); }
        }

        private IDictionary<int, string> searchOrderTypes;
        public IDictionary<int, string> SearchOrderTypes
        {
            get { return searchOrderTypes; }
            set
            {
                searchOrderTypes = value;
                RaisePropertyChanged("SearchOrderTypes");
            }
        }

        private IDictionary<int, string> searchStates;
        public IDictionary<int, string> SearchStates
        {
            get { return searchStates; }
            set
            {
                searchStates = value;
                RaisePropertyChanged("SearchStates");
            }
        }

        // 订单表格选中条目
        private TransBillEntity orderSelectedItem;
        public TransBillEntity OrderSelectedItem
        {
            get { return orderSelectedItem; }
            set
            {
                orderSelectedItem = value;
                RaisePropertyChanged("OrderSelectedItem");
            }
        }

        //[待办订单集合]
        private ObservableCollection<TransBillEntity> orderList;
        public ObservableCollection<TransBillEntity> OrderList
        {
            get { return orderList; }
            set
            {
                orderList = value;
                RaisePropertyChanged("OrderList");
            }
        }


        #region 构造

        /// <summary>
        /// Defaults the search range to the past seven days by writing the backing fields directly,
        /// so no change notifications are raised; the first load ignores this range because it
        /// passes no request.
        /// </summary>
        public OrderInOutListModel()
        {
            DateTime dt = DateTime.Now;
            dt = dt.AddDays(-7);
            // This pattern is the text DoSearchCommand later parses back with Convert.ToDateTime.
            dateBegin = dt.ToString("yyyy-MM-dd HH:mm:ss");
            dt = DateTime.Now;
            dateEnd = dt.ToString("yyyy-MM-dd HH:mm:ss");
            InitPage();
            RegisterMVVMCommand();
            InitOrderInOutData();
        }

        #endregion

        #region 私有函数

        /// <summary>
        /// 初始化页面，绑定查询状态和单据类型
        /// </summary>
        void InitPage()
        {
            // The keys are the values SearchAuditState holds and sends as AuditState; its starting
            // value 0 selects the first entry.
            SearchStates = new Dictionary<int, string>();
            SearchStates.Add(0, "未完成");
            SearchStates.Add(1, "已完成");
            SearchStates.Add(99, "全部");
            // The keys are VchType values; DoCheckCommand also tests 198 when it picks the detail
            // page title.
            SearchOrderTypes = new Dictionary<int, string>() { { 0, "全部" }, { 198, "计划出库单" }, { 199, "计划入库单" } };
        }

        /// <summary>
        /// 初始出入库计划单数据
        /// </summary>
        void InitOrderInOutData(GetTransBillRequest para=null)
        {
            try
			{
                // The offline check runs before ShowLoading, so returning early here leaves no
                // loading tip open.
                if (!ClientUtils.ServerConnected())
                {
                    TipMessageManager.ShowMessage("当前离线，无法查询订单");
                    return;
                }
                // The loading tip is closed after LoadOrdersData returns, or when it throws inside
                // the task.
                TipMessageManager.ShowLoading("正在加载订单", false);
                // The query runs off the UI thread; both the failure path and the success path
                // close the loading tip through the dispatcher, so those UI calls run on the UI
                // thread.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        LoadOrdersData(para);
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteErrorLog("获取出入库计划单异常，原因：", ex);
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            TipMessageManager.CloseLoading(false);
                            TipMessageManager.ShowMessage("获取出入库计划单异常!" + ex.Message);
                        });
                        return;
                    }
                    // The false result LoadOrdersData returns when the connection drops is not
                    // checked, so this path still runs the sync and closes the tip.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        new SyncOrderCont().IncrementSync();
                        TipMessageManager.CloseLoading(false);
                    });
                });
            }
            catch (Exception ex)
            {
                // Only errors raised before or while starting the task reach this catch; errors
                // inside the task are handled by the inner catch.
                TipMessageManager.ShowMessage("获取出入库计划单异常!"+ex.Message);
                Loger.WriteErrorLog("获取出入库计划单异常，原因：", ex);
            }
        }

        delegate void ShowOrderData(bool isCompleted);

        /// <summary>
        /// Runs on the background task. A null request becomes one with a fixed earliest start and
        /// the current time as its end.
        /// </summary>
        private bool LoadOrdersData(GetTransBillRequest para)
        {
            if (!ClientUtils.ServerConnected())
            {
                return false;
            }
            GetTransBillListQuery query = new GetTransBillListQuery();
            if (para == null)
            {
                para = new GetTransBillRequest();
                para.StartDate = Convert.ToDateTime("1970-01-01 00:00:00");
                para.EndDate = System.DateTime.Now;
            }
            // StoreId is always overwritten from the current user, so callers cannot choose the
            // store.
            para.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
            var transbillList = query.OnlineExcute(para);

            // A null or empty result still yields an empty collection, so OrderList is never null
            // after a load and old rows disappear from the view.
            if (transbillList != null && transbillList.Any())
            {
                OrderList = new ObservableCollection<TransBillEntity>(transbillList.ToList());
            }
            else
            {
                OrderList = new ObservableCollection<TransBillEntity>();
            }

            // Rows are numbered before the first one is selected; with an empty list nothing is
            // selected and OrderSelectedItem keeps its previous value.
            InitIndex(OrderList);

            if (OrderList.Count > 0)
            {
                OrderSelectedItem = OrderList.First();
            }

            return true;
        }

        delegate void DeliverOrderData(bool isCompleted);

        //初始化 序号
        void InitIndex(ObservableCollection<TransBillEntity> orderList)
        {
            // Writes 1-based positions into Index in collection order: three bills get 1, 2 and 3,
            // and after the second is removed the other two become 1 and 2.
            int i = 1;
            foreach (TransBillEntity item in orderList)
            {
                item.Index = i++;
            }
        }

        /// <summary>
        /// 绑定MVVM相关东西
        /// </summary>
        void RegisterMVVMCommand()
        {
            //查询
            DoSearchCommand = new RelayCommand<object>((arg) =>
                {
                    #region 根据条件查询
                    // Each check stops at the first missing or bad value and shows one message; a
                    // load only starts when both dates are present and the end is not before the
                    // start.
                    GetTransBillRequest para = new GetTransBillRequest();
                    para.AuditState = this.SearchAuditState;//状态（0未完成 1已完成 99全部）
                    para.VchType = SearchOrderType;//属性单据类型（0全部 198计划出库单 199计划入库单）
                    para.Vchcode = Number.Trim();//属性 单据编码（模糊搜索，为空或null时表示不限制）
                    //开始时间
                    if (string.IsNullOrEmpty(DateBegin))
                    {
                        TipMessageManager.ShowMessage("请选择查询开始时间");
                    }
                    else
                    {
                        // Convert.ToDateTime parses with the current culture and throws on text it
                        // cannot read; the constructor's format is the expected input.
                        para.StartDate = Convert.ToDateTime(DateBegin);
                        //结束时间
                        if (string.IsNullOrEmpty(DateEnd))
                        {
                            TipMessageManager.ShowMessage("请选择查询结束时间");
                        }
                        else
                        {
                            para.EndDate = Convert.ToDateTime(DateEnd);
                            // Only an end strictly earlier than the start is refused; equal times
                            // pass.
                            if (para.EndDate<para.StartDate)
                            {
                                TipMessageManager.ShowMessage("开始时间必须小于结束时间");
                            }
                            else
                            {
                                InitOrderInOutData(para);
                            }
                        }
                    }
                    #endregion
                });

            //打开
            DoCheckCommand = new RelayCommand<object>((arg) =>
               {
                   // Permission is checked before the selection, so a user without it sees the
                   // permission message even when no row is chosen.
                   bool isCheck = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2204);
                   if (!isCheck)
                   {
                       TipMessageManager.ShowMessage("您没有保存出入库计划单的权限！");
                       return;
                   }
                   if (OrderSelectedItem==null)
                   {
                       TipMessageManager.ShowMessage("请选择一条数据！");
                       return;
                   }
                   #region 打开计划单详情界面

                   // The detail page receives the selected bill and a callback that takes a
                   // vchcode; a zero vchcode skips the list update and the sync, but the number
                   // box is focused either way.
                   OrderInOutDetailNew orderPage = new OrderInOutDetailNew(OrderSelectedItem, (vchcode) =>
                     {
                         if (vchcode!=0)
                         {
                             var order = OrderList.FirstOrDefault(x => x.vchcode == vchcode);

                             // Rows are removed only while the unfinished filter (0) is active;
                             // when no row matches, FirstOrDefault gives null and Remove changes
                             // nothing.
                             if (SearchAuditState==0)
                             {
                                 OrderList.Remove(order);
                                 InitIndex(OrderList);
                                 var tmpList=OrderList.ToList();
                                 // The renumbered rows are copied into a new collection so that
                                 // setting OrderList raises a property change.
                                 OrderList = new ObservableCollection<TransBillEntity>(tmpList);
                             }

                             // The sync runs on a background task, and its outcome is not observed
                             // here.
                             Task.Factory.StartNew(() =>
                             {
                                 new SyncOrderCont().IncrementSync();
                             });
                         }
                         txtNumber.Focus();
                     });
                   // Any vchtype other than 198 gets the inbound plan title.
                   string name = OrderSelectedItem.vchtype == 198 ? "计划出库单" : "计划入库单";
                   ChangeViewEntity entity = new ChangeViewEntity();
                   entity.Name =name;
                   entity.View = orderPage;
                   // This model only sends the OpenPageView message; showing the page is left to
                   // whatever receives it.
                   MessagerManager.SendMessage(new MainMessage() { Type = MessageType.OpenPageView, Sender = entity });

                   #endregion
               });
        }
        #endregion

        
    }
}
