/*
 * Drives the purchase-goods bill query screen: it filters bills by number, date range, completion
 * and, when enabled, audit status, fills a bill list and a detail list for the selected bill, and
 * opens the add, edit and delete flows. LoadData is the common entry point: it checks the server
 * connection, runs SearchInfos inside a loading indicator and then fires the constructor's
 * callback on the UI thread. SearchInfos validates the date range, queries through the shared
 * QueryPurchaseGoods instance, formats the numbers and selects the first bill. Add, edit and
 * delete each check the connection and a permission code first, and the list is reloaded through
 * LoadData after a change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using CentralApiSdk.Domain;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.BillPlugin.ViewModel;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// RaisePropertyChanged, which every raising setter below calls, comes from the
    /// PtypeShowViewModelBase base chain.
    /// </summary>
    public class PurchaseGoodsViewModel : OrderQueryViewModel.PtypeShowViewModelBase
    {
        #region 属性
        /// <summary>
        /// 回调
        /// </summary>
        private Action callBack;

        /// <summary>
        /// 订单完成状态
        /// </summary>
        private int orderOverSelectStatus;

        /// <summary>
        /// 订单审核状态
        /// </summary>
        private int auditOverSelectStatus;

        /// <summary>
        /// 逻辑对象
        /// </summary>
        private QueryPurchaseGoods pgHelper = new QueryPurchaseGoods();

        /// <summary>
        /// 要货单列表
        /// </summary>
        private ObservableCollection<PurchaseGoodsEntity> purchaseGoodsList;

        /// <summary>
        /// 要货详情列表
        /// </summary>
        private ObservableCollection<BakdlyOrderModel> pgOrderDetailList;

        /// <summary>
        /// 选中的要货单对象
        /// </summary>
        private PurchaseGoodsEntity selectItem;

        /// <summary>
        /// 订单完成筛选
        /// </summary>
        private IDictionary<int, string> orderOverSelect;

        /// <summary>
        /// 订单审核筛选
        /// </summary>
        private IDictionary<int, string> auditOverSelect;

        /// <summary>
        /// Holds the bill number and date range that SearchInfos reads; the constructor seeds it
        /// with today's midnight as BeginDate and the current time as EndDate.
        /// </summary>
        private QueryOrderBillParam queryParam;

        /// <summary>
        /// 是否开启弹出审核界面
        /// </summary>
        private bool allowShowAudit = false;

        /// <summary>
        /// 订单审核筛选是否显示
        /// </summary>
        private Visibility allowShow = Visibility.Hidden;

        /// <summary>
        /// 是否审核录入
        /// </summary>
        private bool auditEnabled;

        /// <summary>
        /// 审核录入标题
        /// </summary>
        private string auditTitle;

        #endregion

        #region 构造函数

        /// <summary>
        /// callback may be null; when set, it is invoked on the UI thread after each load that does
        /// not throw. The audit switch is read from GetSysDataList only here, so a change to that
        /// setting needs a new view model.
        /// </summary>
        public PurchaseGoodsViewModel(Dispatcher dispatcher, Action callback)
        {
            this.callBack = callback;
            var today = DateTime.Today;
            // EndDate is DateTime.Now rather than the end of the day, so the first query covers
            // midnight up to the moment the screen was opened.
            this.QueryParam = new QueryOrderBillParam(VchTypes.RetailPurchaseGoods) { BeginDate = today, EndDate = DateTime.Now };
            var priviliageHelper = new GetSysDataInfo();
            // 判读是否开启审核界面
            allowShowAudit = priviliageHelper.GetSysDataList();
            this.OrderOverSelect = new Dictionary<int, string>() { { 0, "未完成" }, { 1, "已完成" } };
            // When auditing is off, AuditOverSelect stays null and AllowShow keeps its Hidden
            // default, so the audit filter has no items; AuditOverSelectStatus then stays 0 and is
            // still passed to the query.
            if (allowShowAudit)
            {
                this.AllowShow = Visibility.Visible;
                this.AuditOverSelect = new Dictionary<int, string>() { { 0, "未审核" }, { 1, "已审核" } };
            }
            // AuditEnabled and AuditTitle follow the same switch; the title is empty when auditing
            // is off.
            this.AuditEnabled = allowShowAudit ? true : false;
            this.AuditTitle = allowShowAudit ? "是否审核" : "";
            // Commands are created last; until this call every command property is null.
            RegisterMVVMCommand();
        }
        #endregion

        #region 命令组

        /// <summary>
        /// 查询命令
        /// </summary>
        public RelayCommand<object> QueryCommand { get; private set; }

        /// <summary>
        /// 新增命令
        /// </summary>
        public RelayCommand<object> CreateCommand { get; private set; }

        /// <summary>
        /// 编辑命令
        /// </summary>
        public RelayCommand<object> EditCommand { get; private set; }

        /// <summary>
        /// 删除命令
        /// </summary>
        public RelayCommand<object> DeleteCommand { get; private set; }

        /// <summary>
        /// 单元格点击后打开右侧详单命令
        /// </summary>
        public RelayCommand<object> DataGridRowSelectedCommand { get; private set; }

        /// <summary>
        /// 表格列配置是否显示
        /// </summary>
        public RelayCommand<object> ColumnConfiguration { private get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public RelayCommand<KeyEventArgs> ShortcutKeyCommand { get; private set; }
        #endregion

        #region 属性
        /// <summary>
        /// 订单完成状态
        /// </summary>
        public int OrderOverSelectStatus
        {
            get { return orderOverSelectStatus; }
            set
            {
                orderOverSelectStatus = value;
                this.RaisePropertyChanged("OrderOverSelectStatus");
            }
        }
        /// <summary>
        /// 订单审核状态
        /// </summary>
        public int AuditOverSelectStatus
        {
            get { return auditOverSelectStatus; }
            set
            {
                auditOverSelectStatus = value;
                this.RaisePropertyChanged("AuditOverSelectStatus");
            }
        }

        /// <summary>
        /// 要货单列表
        /// </summary>
        public ObservableCollection<PurchaseGoodsEntity> PurchaseGoodsList
        {
            get
            {
                return this.purchaseGoodsList;
            }
            set
            {
                this.purchaseGoodsList = value;
                this.RaisePropertyChanged("PurchaseGoodsList");
            }
        }

        /// <summary>
        /// 要货详情列表
        /// </summary>
        public ObservableCollection<BakdlyOrderModel> PgOrderDetailList
        {
            get
            {
                return this.pgOrderDetailList;
            }
            set
            {
                pgOrderDetailList = value;
                this.RaisePropertyChanged("PgOrderDetailList");
            }
        }

        /// <summary>
        /// 选中的要货单对象
        /// </summary>
        public PurchaseGoodsEntity SelectItem
        {
            get
            {
                return this.selectItem;
            }
            set
            {
                this.selectItem = value;
                this.RaisePropertyChanged("SelectItem");
            }
        }

        /// <summary>
        /// 订单完成筛选
        /// </summary>
        public IDictionary<int, string> OrderOverSelect
		{
			get
			{
				return this.orderOverSelect;
			}
			// This setter raises no PropertyChanged, so the dictionary must be assigned before the
			// view binds, as the constructor does.
			set
			{
				this.orderOverSelect = value;
			} 
		}

        /// <summary>
        /// 订单审核筛选
        /// </summary>
        public IDictionary<int, string> AuditOverSelect
        {
            get
            {
                return this.auditOverSelect;
            }
            // This setter also raises no change notification; it is only assigned in the
            // constructor, and only when auditing is on.
            set
            {
                this.auditOverSelect = value;
            }
        }

        public QueryOrderBillParam QueryParam
        {
            get
            {
                return queryParam;
            }
            set
            {
                queryParam = value;
                RaisePropertyChanged("QueryParam");
            }
        }

        /// <summary>
        /// 订单审核筛选是否显示
        /// </summary>
        public Visibility AllowShow
        {
            get
            {
                return this.allowShow;
            }
            set
            {
                this.allowShow = value;
                this.RaisePropertyChanged("AllowShow");
            }
        }

        /// <summary>
        /// 是否审核录入
        /// </summary>
        public bool AuditEnabled
        {
            get
            {
                return this.auditEnabled;
            }
            set
            {
                this.auditEnabled = value;
                this.RaisePropertyChanged("AuditEnabled");
            }
        }

        /// <summary>
        /// 审核录入标题
        /// </summary>
        public string AuditTitle
        {
            get
            {
                return this.auditTitle;
            }
            set
            {
                this.auditTitle = value;
                this.RaisePropertyChanged("AuditTitle");
            }
        } 
        #endregion 

        /// <summary>
        /// 初始化数据
        /// </summary>
        public void InitData()
        {
            LoadData();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void LoadData()
        {
            // When offline, a tip is shown and the method returns without clearing the current
            // lists.
            if (!ClientUtils.ServerConnected())
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("离线状态不能查询要货单");
                });
                return;
            }
            // The loading indicator is disposed when the using block ends; the query and the
            // callback dispatch both run inside its Invoke delegate.
            using (WelreraLoading loading = new WelreraLoading("正在加载数据"))
            {
                loading.Invoke(() =>
                {
                    try
                    {
                        // SearchInfos clears both lists first, so an exception thrown later leaves
                        // the grids empty rather than stale.
                        this.SearchInfos();
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            // A date-range rejection inside SearchInfos returns normally, so the
                            // callback still runs in that case; only a thrown exception skips it.
                            if (this.callBack != null)
                            {
                                this.callBack.Invoke();
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and reported as a generic retry tip; nothing is
                        // rethrown to the command.
                        Loger.WriteErrorLog("查询要货单订单异常", ex);
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            TipMessageManager.ShowMessage("查询异常,请稍后重试");
                        });
                    }
                }
                );
            }
        }

        /// <summary>
        /// Returns null when the end is before the start, true when the span is 0 to 31 whole days,
        /// and false otherwise, including when anything throws. A negative TimeSpan formats with a
        /// leading '-', and that is how the reversed range is detected. Days truncates: 31 days 23
        /// hours still passes, and 32 days gives false. Example: 00:00 to 15:30 on the same day
        /// gives Days 0 and true.
        /// </summary>
        private bool? CheckQueryTime(DateTime startTime, DateTime endTime)
        {

            bool? result = false;
            try
            {
                if ((endTime - startTime).ToString().Contains("-"))
                {
                    result = null;
                }else
                {
                    var day = (endTime - startTime).Days;
                    if (day <= 31 && day >= 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {


            }

            return result;
        }

        /// <summary>
        /// 查询订单信息
        /// </summary>
        public void SearchInfos()
        {
            // The lists are cleared before validation, so a rejected date range also leaves both
            // grids empty.
            ClearData();
            var number = QueryParam.Number;
            // ask and finish are the selected dictionary keys (0 or 1) of the audit and completion
            // filters; ask is 0 whenever auditing is off.
            var ask = this.AuditOverSelectStatus;
            var finish = this.OrderOverSelectStatus;
            var start = QueryParam.BeginDate;
            var end = QueryParam.EndDate;
            var checkResult = CheckQueryTime(start, end);
            if (checkResult == null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("开始时间不能小于结束时间");
                });
                return;
            }
            if (checkResult == false)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("查询时间段不能超过一个月");
                });
                return;
            }
            var pgList = pgHelper.QueryPurchaseGoodsList(number, ask, finish, start, end);

            foreach (var x in pgList)
            {
                // The returned entities are reformatted in place before they are wrapped: money
                // uses 2 decimals and counts use 0.
                x.RetailPriceTotal = StringUtils.GetDecimalFormat(x.RetailPriceTotal, 2);

                x.Total = StringUtils.GetDecimalFormat(x.Total, 0);
                x.UnFinishCount = StringUtils.GetDecimalFormat(x.UnFinishCount, 0);
                x.HasFinishCount = StringUtils.GetDecimalFormat(x.HasFinishCount, 0);
                x.AdditionCount = StringUtils.GetDecimalFormat(x.AdditionCount, 0);
            }

            // Replacing the whole collection gives the binding a single property change instead of
            // per-item events.
            this.PurchaseGoodsList = new ObservableCollection<PurchaseGoodsEntity>(pgList);

            // With at least one bill, the first one is auto-selected and its details are loaded,
            // the same work a row click does in DataGridRowSelected.
            if (pgList.Any() && pgList != null)
            {
                this.SelectItem = this.PurchaseGoodsList[0];
                this.InitOrderDetailList(SelectItem.OrderDetails);
            }
        }

        /// <summary>
        /// 初始化订单详情数据源
        /// </summary>
        /// <param name="orderDetailList"></param>
        public void InitOrderDetailList(List<BakdlyOrderModel> orderDetailList)
        {
            // The formatting walks SelectItem.OrderDetails and the display wraps orderDetailList.
            // Both calls in this class pass SelectItem.OrderDetails, so the rows shown are the
            // formatted ones. SelectItem must be non-null before this runs.
            for (int i = 0; i < SelectItem.OrderDetails.Count; i++)
            {
                var x = SelectItem.OrderDetails[i];
                x.RetailPriceTotal = StringUtils.GetDecimalFormat(x.RetailPriceTotal, 2);
                x.RetailPrice = StringUtils.GetDecimalFormat(x.RetailPrice, 2);
                x.assPrice = StringUtils.GetDecimalFormat(x.assPrice, 2);
                x.assQty = StringUtils.GetDecimalFormat(x.assQty, 0);
                x.HasFinishCount = StringUtils.GetDecimalFormat(x.HasFinishCount, 0);
                x.UnfinishCount = StringUtils.GetDecimalFormat(x.UnfinishCount, 0);
                x.AdditionCount = StringUtils.GetDecimalFormat(x.AdditionCount, 0);
            }
            PgOrderDetailList = new ObservableCollection<BakdlyOrderModel>(orderDetailList);
        }

        /// <summary>
        /// 绑定行点击事件
        /// </summary>
        private void DataGridRowSelected()
        {
            // When the selection is cleared, nothing happens and the previous detail list stays on
            // screen.
            if (this.SelectItem == null)
                return;

            var entity = this.SelectItem;
            var pgOrderDetailList = entity.OrderDetails;

            this.InitOrderDetailList(pgOrderDetailList);
        }

        /// <summary>
        /// 打开新增或编辑页面
        /// </summary>
        /// <param name="name">页面名称</param>
        /// <param name="entity">订单实体</param>
        /// <param name="args">传递进来的页面实体</param>
        private void OpenMainPage(string name, PurchaseGoodsEntity entity = null, object args = null)
        {
            if (!ClientUtils.ServerConnected())
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("离线状态下不能操作要货单");
                });
                return;
            }

            Type type = null;
            if (args != null)
            {
                // When args is present it must be a Type (F4 passes typeof(PurchaseGoodsAdd)), and
                // it is forwarded to PopWindow. Any other non-null object makes this cast throw.
                type = (Type)args;
            }
            // The page name selects the permission: edit checks code 2271 and also needs a
            // selected bill, while every other name, such as the add page, checks 2270.
            if (name == "编辑要货单")
            {
                bool hasPermission = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2271);
                if (!hasPermission)
                {
                    TipMessageManager.ShowMessage("当前操作员无此操作权限");
                    return;
                }
                if (this.SelectItem == null)
                {
                    TipMessageManager.ShowMessage("请选择要修改的订单");
                    return;
                }

            }
            else
            {
                bool hasPermission = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2270);
                if (!hasPermission)
                {
                    TipMessageManager.ShowMessage("当前操作员无此操作权限");
                    return;
                }
            }

            var args1 = new ChangeViewEntity();
            args1.Name = name;
            // PurchaseGoodsAdd reports a save result, and a true result reloads the list. The
            // popup's close callback below also reloads, so a successful save can trigger two
            // loads.
            args1.View = new PurchaseGoodsAdd(entity, (result) =>
            {
                if (result)
                {
                    this.LoadData();
                }
            });
           // The 1000 by 600 window is titled with the page name, and its close callback reloads
           // the list whatever the outcome.
           PopWindowHelperNew.PopWindow(args1.View, 1000, 600, name, (arg) =>
            {
                this.LoadData();
            },false, type);
        }

        /// <summary>
        /// 注册命令组
        /// </summary>
        private void RegisterMVVMCommand()
        {
            // The column configuration command expects the DataGrid itself as its parameter.
            ColumnConfiguration = new RelayCommand<object>((args) =>
                {
                    ColumnConfig(args);
                });
            this.CreateCommand = new RelayCommand<object>((args) =>
            {
                this.OpenMainPage("新增要货单", null, args);

            });

            // Editing is allowed only when AuditOver, OrderOver and UserOver are all 0; any
            // non-zero flag shows a refusal tip. The permission check happens afterwards, in
            // OpenMainPage.
            this.EditCommand = new RelayCommand<object>((args) =>
            {
                if (selectItem == null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        TipMessageManager.ShowMessage("请选择要编辑的订单");
                    });
                }
                else if (selectItem.AuditOver == 0 && selectItem.OrderOver == 0 && selectItem.UserOver == 0)
                {
                    this.OpenMainPage("编辑要货单", SelectItem, args);
                }
                else
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        TipMessageManager.ShowMessage("审核后、已经发货、部分发货的要货单不允许该操作");
                    });
                }
            });

            // DeleteData performs its own connection, permission and selection checks.
            this.DeleteCommand = new RelayCommand<object>((args) =>
            {
                this.DeleteData();
            });

            this.QueryCommand = new RelayCommand<object>((args) =>
            {
                this.LoadData();
            });

            this.DataGridRowSelectedCommand = new RelayCommand<object>((args) =>
            {
                this.DataGridRowSelected();
            });

            // Key events reach DoShortcutKey through this command.
            ShortcutKeyCommand = new RelayCommand<KeyEventArgs>((args) =>
            {
                DoShortcutKey(args);
            });
        }

        /// <summary>
        ///  清楚数据源
        /// </summary>
        public void ClearData()
        {
            // Setting both lists to null raises PropertyChanged, so both grids empty at once.
            this.PurchaseGoodsList = null;
            this.PgOrderDetailList = null;
        }

        /// <summary>
        /// Returns silently unless the argument is a DataGrid. The grid's Tag must be set, because
        /// its string form is passed to ColumnSelector as the view key.
        /// </summary>
        private static void ColumnConfig(object arg)
        {
            if (!(arg is DataGrid))
                return;

            var dg = (DataGrid)arg;
            var columns = dg.Columns;
            var viewKey = dg.Tag.ToString();

            var columnSettingControl = new ColumnSelector(viewKey, dg.Columns, null);
            PopWindowHelperNew.PopWindow(columnSettingControl, 500, 400, "列配置");
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void DeleteData()
        {
            if (!ClientUtils.ServerConnected())
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("离线状态下不能操作要货单");
                });
                return;
            }
            // The checks run in order (connection, permission 2272, then selection), and the first
            // failure shows its tip and stops.
            bool hasPermission = PermissionHelper.IsHasPermission(CurrentAuthHelper.CurrentUser.UserID, CurrentAuthHelper.CurrentUser.CompanyID, 2272);
            if (!hasPermission)
            {
                TipMessageManager.ShowMessage("当前操作员无此操作权限");
                return;
            }
            if (this.SelectItem == null)
            {
                TipMessageManager.ShowMessage("请选择要删除的订单");
                return;
            }

            // Deletion runs only after confirmation. The message returned by DeletePurchaseGoods
            // is shown as is, and then the list reloads.
            PopWindowHelperNew.OpenDelConfirm("确定要删除该数据吗？", (arg) =>
            {
                if (!arg)
                    return;

                // SelectItem is read when the user confirms, not when the dialog was opened.
                var msg = pgHelper.DeletePurchaseGoods(SelectItem.Vchcode);
                TipMessageManager.ShowMessage(msg);
                this.LoadData();
            }, GetType());
        }

        /// <summary>
        /// F2 adds with no Type argument, F4 edits passing typeof(PurchaseGoodsAdd), and Delete
        /// removes. The checks are independent ifs, but a key matches at most one of them.
        /// </summary>
        public void DoShortcutKey(KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                CreateCommand.Execute(null);
            }
            if (e.Key == Key.F4)
            {
                EditCommand.Execute(typeof(Welrera.Retail.BillPlugin.View.PurchaseGoodsAdd));
            }
            if (e.Key == Key.Delete)
            {
                DeleteCommand.Execute(null);
            }
        }
    }
}
