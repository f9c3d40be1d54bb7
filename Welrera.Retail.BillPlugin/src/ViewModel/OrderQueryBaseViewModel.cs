/*
 * Runs the order query page: it loads orders matching QueryParam through OrderBiz, fills in names
 * and signed totals, and shows the selected order's line items. QueryCommand (or F2) calls
 * InitInfos, which runs SetQueryParams and then SearchInfos inside a loading wrapper. SearchInfos
 * hands the results to BuildBillList, which sorts them newest first and selects the first bill.
 * orderBiz and companyId are static, so all instances share them and each constructor overwrites
 * them. Subclasses hook in through the virtual BeforeSelectItemChanged, SetQueryParams,
 * SearchInfos and ShortcutKey.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity.Enum;
using System.Collections.ObjectModel;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class OrderQueryBaseViewModel : PtypeShowViewModelBase
    {
        /// <summary>
        /// Grid passed to the constructor; SelectItem uses it to scroll the chosen bill into view.
        /// </summary>
        public DataGrid OrderGrid;
        public DataGrid OrderDetailGrid;
        /// <summary>
        /// Static and rebuilt by every constructor, so the static GetEmployee and GetCustomer work
        /// only after at least one instance has been constructed.
        /// </summary>
        protected static OrderBiz orderBiz;
        /// <summary>
        /// Keeps its previous value when a new instance is built without a current user.
        /// </summary>
        protected static string companyId;

        public RelayCommand<object> DataGridRowSelectedCommand { get; set; }
        public RelayCommand<object> CancelCommand { get; set; }
        public RelayCommand<object> QueryCommand { get; set; }
        public RelayCommand<KeyEventArgs> ShortcutKeyCommand { get; set; }
        public RelayCommand<object> ColumnConfiguration { get; set; }

        private System.Windows.Threading.Dispatcher Dispatcher { get; set; }


        //订单列表
        private ObservableCollection<OrderBillEntity> billList;
        public ObservableCollection<OrderBillEntity> BillList
        {
            get { return this.billList; }
            set
            {
                this.billList = value;
                RaisePropertyChanged("BillList");
            }
        }

        //选中订单
        private OrderBillEntity selectItem;
        public OrderBillEntity SelectItem
        {
            get
            {
                return this.selectItem;
            }
            set
            {
                // Called before the field changes, so an override still sees the old selection in
                // SelectItem.
                BeforeSelectItemChanged();
                this.selectItem = value;
                //界面自动滚动到选中行
                if ((object)value != null)
                {
                    try
                    {
                        // The scroll is marshalled to the UI thread, so setting SelectItem from
                        // another thread still scrolls the grid safely.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            if (OrderGrid != null)
                                OrderGrid.ScrollIntoView(value);
                        });
                    }
                    catch (Exception ex)
                    {
                        Loger.WriteErrorLog("零售查询，滚动到选择失败", ex);
                    }
                }
                RaisePropertyChanged("SelectItem");
            }
        }

        //查询参数
        private QueryOrderBillParam queryParam;
        public QueryOrderBillParam QueryParam
        {
            get { return this.queryParam; }
            set
            {
                this.queryParam = value;
                RaisePropertyChanged("QueryParam");
            }
        }

        //输入的订单号
        private String ordernumber;
        public String OrderNumber
        {
            get { return this.ordernumber; }
            set
            {
                this.ordernumber = value;
                RaisePropertyChanged("OrderNumber");
            }
        }


        //选择的日期
        private DateTime selectdate;
        public DateTime SelectDate
        {
            get { return this.selectdate; }
            set
            {
                this.selectdate = value;
                RaisePropertyChanged("SelectDate");
            }
        }

        //记录数
        private int billCount;
        public int BillCount
        {
            get { return this.billCount; }
            set
            {
                this.billCount = value;
                RaisePropertyChanged("BillCount");
            }
        }

        //订单明细
        private ObservableCollection<PtypeShowEntity> orderDetailList;
        public ObservableCollection<PtypeShowEntity> OrderDetailList
        {
            get { return orderDetailList; }
            set
            {
                orderDetailList = value;
                RaisePropertyChanged("OrderDetailList");
            }
        }



        /// <summary>
        /// Reads the company from the current user, builds the shared OrderBiz, stores the grid and
        /// sets a fresh query parameter before the commands are created.
        /// </summary>
        public OrderQueryBaseViewModel(System.Windows.Controls.DataGrid datagrid)
        {
            var user = CurrentAuthHelper.CurrentUser;
            if (user != null)
            {
                companyId = user.CompanyID;
            }
            // With no current user, OrderBiz gets whatever companyId already held, which is null
            // on first use.
            orderBiz= new OrderBiz(companyId);
            OrderGrid = datagrid;
            QueryParam = new QueryOrderBillParam(default(VchTypes));
            RegisterMVVMCommand();
        }

        public virtual void BeforeSelectItemChanged()
        {

        }
        public virtual void AfterSelectItemChanged()
        {

        }

        private void RegisterMVVMCommand()
        {
            DataGridRowSelectedCommand = new RelayCommand<object>(arg =>
                                                                  {
                                                                      DataGridRowSelected();
                                                                  });

            CancelCommand = new RelayCommand<object>(arg =>
            {
                MessagerManager.SendMessage(new MainMessage()
                                         {
                                             Type = MessageType.CancelPage,
                                             Sender = null
                                         });
                TipMessageManager.CloseLoading();
            });

            ColumnConfiguration = new RelayCommand<object>(arg =>
            {
                ColumnConfig(arg);
            });

            ShortcutKeyCommand = new RelayCommand<KeyEventArgs>(e =>
            {
                ShortcutKey(e);
            });

            // A null OrderNumber becomes an empty string before querying; the query itself reads
            // QueryParam, not this property.
            QueryCommand = new RelayCommand<object>(arg =>
            {
                if (this.OrderNumber == null)
                    this.OrderNumber = String.Empty;
                InitInfos();
            });
        }

        /// <summary>
        /// The grid's Tag must be non-null, because its text is passed to ColumnSelector. The
        /// selector opens in a 500×400 popup.
        /// </summary>
        private static void ColumnConfig(object arg)
        {
            var datagrid = arg as DataGrid;
            if (datagrid == null) return;
            var columns = datagrid.Columns;
            var flag = datagrid.Tag.ToString();
            var content = new ColumnSelector(flag, datagrid.Columns, null);
            PopWindowHelperNew.PopWindow(content, 500, 400, "列配置", null);
        }


        //选择订单
        private void DataGridRowSelected()
        {
            // With no selection, nothing changes and the detail list keeps its previous contents.
            if (this.SelectItem == null) return;

            var cmd = new PtypeDAL(companyId);
            // Each detail is looked up by Id, SkuId and Unit. Only found products get names,
            // barcode and unit copied and RetailTotal recomputed, e.g. Price 2.5 × Count 3 = 7.5.
            // Details with no match keep their old values.
            foreach (var item in SelectItem.OrderDetails)
            {
                //根据商品ID查询商品详细信息
                var model = cmd.GetPTypeSingleModelById(item.Id, item.SkuId, item.Unit);
                if (model != null)
                {
                    item.FullName = model.FullName;
                    item.UserCode = model.UserCode;
                    item.P_BarCode = model.P_BarCode;
                    item.Unit1= model.Unit1;
                    item.RetailTotal = StringUtils.GetDecimalFormat((item.Price * item.Count), 4);
                }
            }

            //保留小数点
            SelectItem.OrderDetails.ForEach(x =>
                                           {
                                               x.Count = StringUtils.GetDecimalFormat(x.Count, 4);
                                               x.Price = StringUtils.GetDecimalFormat(x.Price, 3);
                                               x.JPrice = StringUtils.GetDecimalFormat(x.JPrice, 3);
                                               x.LightTotal = StringUtils.GetDecimalFormat(x.LightTotal, 3);
                                               x.RetailTotal = StringUtils.GetDecimalFormat(x.RetailTotal, 2);
                                               x.Discount = StringUtils.GetDecimalFormat(x.Discount, 3);
                                           });
            // A new collection is assigned so the property raises a change and the detail grid
            // rebinds.
            OrderDetailList = new ObservableCollection<PtypeShowEntity>(SelectItem.OrderDetails);
        }




        //快捷键上下切换处理
        public virtual void ShortcutKey(KeyEventArgs e)
        {
            // F2 runs the same query as the query button; Up and Down move the selection through
            // BillList.
            if (e.Key == Key.F2)
            {
                this.QueryCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                ShortcutUp();
            }
            else if (e.Key == Key.Down)
            {
                ShortcutDown();
            }
        }

        /// <summary>
        /// With no selection, the first bill is chosen, and the last bill stays put. If SelectItem
        /// is not in the list, IndexOf gives -1, so index + 1 = 0 selects the first bill.
        /// </summary>
        private void ShortcutDown()
        {
            if (BillList == null || BillList.Count == 0) return;
            var count = BillList.Count;
            if (this.SelectItem == null)
            {
                SelectItem = BillList[0];
            }
            else
            {
                var index = BillList.IndexOf(SelectItem);
                if (index == count - 1)
                {
                    return;
                }
                SelectItem = BillList[index + 1];
            }
        }

        /// <summary>
        /// With no selection, the last bill is chosen, and the first bill stays put. If SelectItem
        /// is not in the list (index -1), the last bill is chosen.
        /// </summary>
        private void ShortcutUp()
        {
            if (BillList == null || BillList.Count == 0) return;
            var count = BillList.Count;
            if (this.SelectItem == null)
            {
                SelectItem = BillList[count - 1];
            }
            else
            {
                var index = BillList.IndexOf(SelectItem);
                if (index == 0)
                {
                    return;
                }
                SelectItem = BillList[index < 0 ? count - 1 : index - 1];
            }
        }




        //查询订单
        public virtual void SearchInfos()
        {
            // The list is replaced with an empty one first, so the grid clears even when the query
            // returns nothing.
            BillList = new ObservableCollection<OrderBillEntity>();
            var bList = orderBiz.GetSaleOrders(QueryParam);
            // A null result is treated as no orders. An empty non-null list goes to BuildBillList
            // with BillCount 0, which clears the details there.
            if (bList == null)
            {
                BillCount = 0;
                // The tip appears only when a bill number was searched, and its wording depends on
                // whether the query was for retail bills.
                if (String.IsNullOrEmpty(queryParam.Number) == false)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        var tip = "单据不存在或超过三个月，请到后台进行查询";
                        if (queryParam.VchType == VchTypes.RetailBill)
                        {
                            tip = "单据不存在或是不在当前时间段内，请到后台进行查询";
                        }
                        TipMessageManager.ShowMessage(tip);
                    });
                }
                // BillList stays empty and the detail grid is cleared; SelectItem is left
                // unchanged.
                OrderDetailList = null;
                return;
            }
            BillCount = bList.Count;
            BuildBillList(bList);
        }

        //订单列表赋值
        private void BuildBillList(IList<OrderBillEntity> bList)
        {
            // BillCount was set from bList.Count just before this call.
            if (BillCount > 0)
            {
                foreach (var orderBillEntity in bList)
                {
                    // Each call fetches the employees for every bill's CreatorId and then picks
                    // the match, so the lookup repeats once per bill. LocalNumber must be non-null
                    // for ToUpper below.
                    orderBillEntity.EtypeName = GetEmployee(bList, p => p.CreatorId, p => p.ID == orderBillEntity.CreatorId);
                    orderBillEntity.LocalNumber = orderBillEntity.LocalNumber.ToUpper();
                    orderBillEntity.SettleTotal = StringUtils.GetDecimalFormat(orderBillEntity.SettleTotal, 2);

                    //会员卡信息
                    orderBillEntity.VipCardNumber = GetCustomer(bList.Where(x => x.CustomerId != "0").Select(p => p.CustomerId).ToList(), p => p.CustomerID == orderBillEntity.CustomerId);

                    //开单人名字员工
                    orderBillEntity.Creator = GetEmployee(bList, p => p.ETypeId, p => p.ID == orderBillEntity.ETypeId);

                    //订单类型和数量处理
                    var orderTypeName = String.Empty;
                    decimal orderTypeCount = 0;
                    // OrderType is compared with the VchTypes values as ints. A return negates the
                    // rounded total, e.g. 12.50 becomes -12.50. An unknown type leaves
                    // orderTypeCount at 0, so its SettleTotal becomes 0.
                    switch (orderBillEntity.OrderType)
                    {
                        case (int)VchTypes.RetailBill:
                            orderTypeName = "开单";
                            orderTypeCount = orderBillEntity.SettleTotal;
                            break;
                        case (int)VchTypes.RetailBackBill:
                            orderTypeName = "退货";
                            orderTypeCount = -1 * orderBillEntity.SettleTotal;
                            break;
                        case (int)VchTypes.RetailChangeBill:
                            orderTypeName = "换货";
                            orderTypeCount = orderBillEntity.SettleTotal;
                            break;
                        default:
                            orderTypeName = "未知";
                            break;
                    }
                    orderBillEntity.OrderTypeName = orderTypeName;
                    orderBillEntity.SettleTotal = orderTypeCount;
                }

                // Sorting happens after enrichment, so the newest CreateTime ends up first.
                bList = bList.OrderByDescending(m => m.CreateTime).ToList();
                BillList = new ObservableCollection<OrderBillEntity>(bList);
                // Rounds to 3 places; SettleTotal already has 2 places, so this pass does not
                // change it.
                BillList.ToList().ForEach(x =>
                                              {
                                                  x.Total = StringUtils.GetDecimalFormat(x.Total,3);
                                                  x.Preference = StringUtils.GetDecimalFormat(x.Preference,3);
                                                  x.SettleTotal = StringUtils.GetDecimalFormat(x.SettleTotal, 3);
                                              });
                // The newest bill is selected, which triggers scrolling. Its details are shown as
                // returned, without the product lookup and rounding in DataGridRowSelected.
                SelectItem = BillList[0];
                OrderDetailList = new ObservableCollection<PtypeShowEntity>(SelectItem.OrderDetails);
            }
            else
            {
                OrderDetailList = null;
            }
        }

        //获取员工信息
        public static string GetEmployee(IList<OrderBillEntity> bList, Func<OrderBillEntity, string> listpredicate, Func<EmployeeEntity, bool> predicate)
        {
            var entity = orderBiz.GetEmployeeEntityByIds(bList.Select(listpredicate).ToList()).FirstOrDefault(predicate);
            return entity == null ? "" : entity.FullName;
        }

        //获取会员卡信息
        public static string GetCustomer(IEnumerable<string> Expression, Func<CustomerEntity, bool> predicate)
        {
            var entity = orderBiz.GetCustomerEntityByIds(Expression.ToList()).FirstOrDefault(predicate);
            return entity == null ? "" : entity.CardNumber;
        }

        /// <summary>
        /// Needs a current user with a numeric StoreID. EndDate moves to the last second of its own
        /// day: 15:30 on day D becomes D+1 15:30, then D+1 00:00, then D 23:59:59. Applying it
        /// again to 23:59:59 gives D 23:59:59 again, so repeated queries don't shift the date.
        /// </summary>
        public virtual void SetQueryParams()
        {
            queryParam.StoreId = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID);
            queryParam.EndDate = queryParam.EndDate.AddDays(1).Date.AddSeconds(-1);
        }

        /// <summary>
        /// Any failure in setting the parameters or searching is logged and shown as a tip on the
        /// UI thread. The using block disposes the loading indicator afterwards.
        /// </summary>
        public void InitInfos()
        {
            using (var b = new WelreraLoading("正在加载数据"))
            {

                b.Invoke(() =>
                         {
                             try
                             {
                                 SetQueryParams();
                                 SearchInfos();
                             }
                             catch (Exception ex)
                             {
                                 Loger.WriteErrorLog("查询订单异常", ex);
                                 DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                                                           {
                                                                               TipMessageManager.ShowMessage("查询异常,请联系管理员");
                                                                           });
                             }
                         });
            }
        }
    }
}
