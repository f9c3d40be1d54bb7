/*
 * Searches sales orders through the inherited query logic and reprints the selected order's
 * receipt. Searching is refused while the client is offline, and the query date window depends on
 * whether an order number was entered. Printing can be started by the command or by F3. It loads
 * the locally stored print model, regroups combo lines when the system config asks for it, resets
 * the integral exchange for customers that can earn points, and then prints on a background task
 * with a report chosen by order type. The combo regrouping shares three lists: a snapshot of the
 * original lines, groups to drop and detail lines to restore. GetMergePrintModel fills these lists
 * and MergePrintModel applies them.
 */
using System;
using System.Threading.Tasks;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;



using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Common.Controls;
using System.Collections.Generic;
using Welrera.Retail.Services.Core.Utils;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class GetSalesOrderViewModel : OrderQueryBaseViewModel
    {
        public RelayCommand<object> PrintCommand { get; set; }
        System.Windows.Threading.Dispatcher Dispatcher { get; set; }
        public GetSalesOrderViewModel(System.Windows.Threading.Dispatcher dispatcher,DataGrid datagrid)
        : base(datagrid)
        {
            RegisterMVVMCommand();
        }
        void RegisterMVVMCommand()
        {
            // The command argument is ignored; every invocation prints the currently selected row.
            PrintCommand = new RelayCommand<object>((arg)=>{
                Print();
            });
        }
        public override void SearchInfos()
        {
            // The offline message goes through DispatcherHelper, which runs it directly on the UI
            // thread or queues it there, so it is safe wherever SearchInfos is called from.
            if (!ClientUtils.ServerConnected())
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    TipMessageManager.ShowMessage("离线状态不能查询订单");
                });
                
                return;

            }
            base.SearchInfos();
        }
        public override void SetQueryParams()
        {
            base.SetQueryParams();
            // This runs after the base has set the parameters, so it replaces the BeginDate the
            // base set. Without a number the window is one day: an EndDate of 23:59:59 gives a
            // BeginDate of 00:00:00 on the same day. With a number the window goes back 89 days at
            // the same time of day.
            if (string.IsNullOrEmpty(QueryParam.Number))
            {
                QueryParam.BeginDate = QueryParam.EndDate.AddDays(-1).AddSeconds(1);
            }
            else
            {
                QueryParam.BeginDate = QueryParam.EndDate.AddDays(-89);
            }
        }
        void Print()
        {
            if (SelectItem == null)
            {
                TipMessageManager.ShowMessage("请选择单据");
                return;
            }
           
            // The lookup uses the row's LocalNumber against the local order store, so orders not
            // saved on this machine return null here.
            var lastPrintOrderModel = orderBiz.GetOrderPrintModelByNumber(SelectItem.LocalNumber);
            
            BillPrint bill = new BillPrint();
            // PrintValidation rejects a null print model and tells the user the order is not
            // stored locally.
            if (!PrintValidation(lastPrintOrderModel))
            {
                return;
            }
            try
            {
            
                
                // ETypeName is overwritten with the selected row's Creator before any report data
                // is built.
                lastPrintOrderModel.ETypeName = SelectItem.Creator;
                // Combo regrouping must finish before PrintByType, because that method serialises
                // PrintDataModels into the report data.
                GetComboPrint(lastPrintOrderModel);
                SetIntegralExchange(lastPrintOrderModel);

                PrintByType(lastPrintOrderModel, bill);
            }
            catch (Exception ex)
            {
                // Any failure in regrouping, the customer lookup or report data building is shown
                // as a printer error. Exceptions inside the background print tasks are not caught
                // here, because those tasks run after PrintByType returns.
                Loger.WriteErrorLog(ex.Message, ex);
                TipMessageManager.ShowMessage("未能打开打印机，请检查配置");
            }
        }

        

        private static void ColumnConfig(object arg)
        {
            var dataGrid = arg as DataGrid;
            if (dataGrid == null)
            {
                return;
            }
            var columns = dataGrid.Columns;
            var tag = dataGrid.Tag.ToString();
            ColumnSelector columnSelector = new ColumnSelector(tag, dataGrid.Columns,null);
            double width = 500;
            double height = 400;

            PopWindowHelperNew.PopWindow(columnSelector, width, height, "列配置");
        }

        private static void PrintByType(PrintJsonModel lastPrintOrderModel, BillPrint bill)
        {
            // RetailBackBill uses the return report, RetailChangeBill uses the change report, and
            // every other order type falls back to the receipt report. In each case the data is
            // pushed synchronously and only the Print call runs on a thread-pool task, which is
            // not awaited.
            if (lastPrintOrderModel.OrderType == (int)VchTypes.RetailBackBill)
            {


                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ReturnReportName, lastPrintOrderModel));
                Task.Factory.StartNew(() =>
                {
                    bill.Print(PrintParameters.ReturnReportName);

                });
            }
            else if (lastPrintOrderModel.OrderType == (int)VchTypes.RetailChangeBill)
            {
                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ChangeReportName, lastPrintOrderModel));
                Task.Factory.StartNew(() =>
                {
                    bill.Print(PrintParameters.ChangeReportName);

                });
            }
            else
            {
                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ReceiptReportName, lastPrintOrderModel));
                Task.Factory.StartNew(() =>
                {
                    bill.Print(PrintParameters.ReceiptReportName);

                });
            }
        }

        private static void SetIntegralExchange(PrintJsonModel lastPrintOrderModel)
        {
            //检查当前销售单打印金额是否需要赠送积分
            var customerBiz = new CustomerBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken);
            var customerEntity = customerBiz.GetCustomerEntity(lastPrintOrderModel.CustomerID);
            // When the customer is not found or cannot earn points, IntegralExchange keeps the
            // value loaded with the order.
            if (customerEntity != null)
            {
                if (customerEntity.CanIntegral)
                {
                    lastPrintOrderModel.IntegralExchange = 0;
                }
            }
        }

        /// <summary>
        /// 获取组合打印数据
        /// </summary>
        /// <param name="lastPrintOrderModel"></param>
        private void GetComboPrint(PrintJsonModel lastPrintOrderModel)
        {
            //获取当前单据是否按明细打印
           
            var sysconfig = new SysConfigBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken).GetConfigEntityBiz();
            // Regrouping runs only when the config is missing or its value is "0", and only for
            // RetailBill orders; other order types print their lines unchanged.
            if ((sysconfig == null || sysconfig.ConfigValue == "0") && SelectItem.OrderType == (int)VchTypes.RetailBill)
            {
                ComboDAL com = new ComboDAL(companyId);
                List<GoodsDataModel> reditem = new List<GoodsDataModel>();
                // The snapshot must be taken before DataMerging, because DataMerging replaces
                // PrintDataModels with combo groups only. Non-combo lines and split combos are
                // restored from this copy.
                reditem = lastPrintOrderModel.PrintDataModels.ToList();
                List<GoodsDataModel> removelist = new List<GoodsDataModel>();
                List<GoodsDataModel> addlist = new List<GoodsDataModel>();
                // The order is fixed: merge into groups, decide per group whether to keep or split
                // it, then rebuild the list.
                DataMerging(lastPrintOrderModel);
                GetMergePrintModel(lastPrintOrderModel, com, reditem, removelist, addlist);
                MergePrintModel(lastPrintOrderModel, reditem, removelist, addlist);
            }
        }

        /// <summary>
        /// 合并数据
        /// </summary>
        /// <param name="lastPrintOrderModel"></param>
        private static void DataMerging(PrintJsonModel lastPrintOrderModel)
        {
            // Only combo lines whose OrderComboID is neither "" nor "0" survive, grouped by that
            // ID; all other lines are dropped from PrintDataModels here.
            var result = lastPrintOrderModel.PrintDataModels.Where(x => x.OrderComboID != ""
                && x.OrderComboID != "0"
                && x.IsCombo == true
           ).GroupBy(x => x.OrderComboID);

            // Each group becomes one line. Name, quantity and descriptive fields come from the
            // group's first line, prices are summed, and SubTotal is the sum of JPrice × GoodsNum
            // formatted to two decimals. For example, lines at JPrice 10 ×2 and JPrice 5 ×2 give
            // JPrice 15, GoodsNum 2 and SubTotal 30.
            lastPrintOrderModel.PrintDataModels = result.Select(g => new GoodsDataModel()
            {
                Discount = g.FirstOrDefault().Discount,
                GoodsName = g.FirstOrDefault().GoodsName,
                GoodsNum = g.FirstOrDefault().GoodsNum,
                GoodsPrice = g.Sum(item => item.GoodsPrice),
                JPrice = g.Sum(item => item.JPrice),
                SubTotal = StringUtils.GetDecimalFormat(g.Sum(item => item.JPrice * item.GoodsNum), 2),
                OrderComboID = g.FirstOrDefault().OrderComboID,
                IsCombo = g.FirstOrDefault().IsCombo,
                Brand = g.FirstOrDefault().Brand,
                Standard = g.FirstOrDefault().Standard,
                Type = g.FirstOrDefault().Type,
                SalePrice = StringUtils.GetDecimalFormat(g.Sum(item => item.JPrice * item.GoodsNum), 2)

            }).ToList();
        }

        private static void MergePrintModel(PrintJsonModel lastPrintOrderModel, List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist)
        {
            // A group can be added to removelist twice, once by each screen; the second Remove
            // simply finds nothing.
            foreach (var item in removelist)
            {
                lastPrintOrderModel.PrintDataModels.Remove(item);
            }
            foreach (var item in addlist)
            {
                lastPrintOrderModel.PrintDataModels.Add(item);
            }
            foreach (var it in reditem)
            {
                // This condition is the exact complement of DataMerging's filter, so each original
                // line is either represented by a kept group, restored through addlist, or
                // appended here.
                if ((it.OrderComboID == "" || it.OrderComboID == "0") || it.IsCombo == false)
                {
                    lastPrintOrderModel.PrintDataModels.Add((it));
                }
            }
        }

        private void GetMergePrintModel(PrintJsonModel lastPrintOrderModel, ComboDAL com, List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist)
        {
            // The loop reads the merged groups but changes only their properties and the separate
            // lists, so the enumerated collection itself is not modified. A non-numeric
            // OrderComboID makes Convert.ToUInt64 throw, which ends up in Print's catch.
            foreach (var item in lastPrintOrderModel.PrintDataModels)
            {
                if (!string.IsNullOrEmpty(item.OrderComboID))
                {
                    var entity = com.GetComboModels(Convert.ToUInt64(item.OrderComboID));
                    var promoplanmodel = com.GetComboDetailModel(Convert.ToUInt64(item.OrderComboID));
                    GetAddRemoveList(reditem, removelist, addlist, item, entity, promoplanmodel);
                }
            }
        }

        private void GetAddRemoveList(List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist, GoodsDataModel item, PTypeComboEntity entity, List<PTypeComboDetailEntity> promoplanmodel)
        {
            // Groups with no combo definition, or not flagged as combo, are left as merged and
            // never split.
            if (entity != null && item.IsCombo == true)
            {

                // When the combo detail totals are zero, the group keeps its merged values and the
                // division below is skipped. Otherwise the quantity is derived from the combo
                // price: SubTotal 60 with a combo total of 30 gives GoodsNum 2, rounded by
                // Convert.ToInt32.
                if (promoplanmodel.Sum(x => x.Total) != 0)
                {
                    item.GoodsName = entity.ComboName;
                    item.GoodsCode = entity.ComboCode;
                    item.GoodsPrice = promoplanmodel.Sum(x => x.Total);
                    item.JPrice = promoplanmodel.Sum(x => x.Total);
                    item.GoodsNum = Convert.ToInt32(item.SubTotal / item.GoodsPrice);
                    item.Brand = "";
                    item.Standard = "";
                    item.Type = "";


                }
                ListAddRemove(reditem, removelist, addlist, item, promoplanmodel);
            }
        }

        private void ListAddRemove(List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist, GoodsDataModel item, List<PTypeComboDetailEntity> promoplanmodel)
        {
            // Either screen can mark the group for splitting; the two checks are independent.
            ProportionScreen(reditem, removelist, addlist, item, promoplanmodel);
            GroupScreen(reditem, removelist, addlist, item);
        }

        private void GroupScreen(List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist, GoodsDataModel item)
        {
            if (SelectItem != null)
            {

                // The selected order's details linked to this combo are matched to snapshot lines
                // by ID. Any count that differs from the snapshot quantity splits the group back
                // into its detail lines.
                var rem = SelectItem.OrderDetails.Where(x => x.PromoVchCode == item.OrderComboID).ToList();
                foreach (var reitem in rem)
                {
                    var newitem = reditem.Where(y => y.OrderComboID == item.OrderComboID && y.ID == reitem.Id).FirstOrDefault();
                    if (newitem != null && reitem.Count != newitem.GoodsNum)
                    {
                        removelist.Add(item);
                        AddDetails(reditem, addlist, item);
                    }

                }
            }
        }

        private void ProportionScreen(List<GoodsDataModel> reditem, List<GoodsDataModel> removelist, List<GoodsDataModel> addlist, GoodsDataModel item, List<PTypeComboDetailEntity> promoplanmodel)
        {
            // A group is split when the snapshot quantities are not a whole multiple of the
            // combo's detail Qty sum, or when SubTotal is not a whole multiple of the combo total.
            // For example, with a Qty sum of 3, lines totalling 7 leave 1; with a combo total of
            // 30, a SubTotal of 65 leaves 5.
            var cai = (reditem.Where(y => y.OrderComboID == item.OrderComboID).Sum(x => x.GoodsNum) % promoplanmodel.Sum(x => x.Qty));
            var caijia = promoplanmodel.Sum(x => x.Total) != 0 ? (item.SubTotal % promoplanmodel.Sum(x => x.Total)) : 0;
            if (cai != 0 || caijia != 0)
            {
                removelist.Add(item);
                AddDetails(reditem, addlist, item);
            }
        }

        private static void AddDetails(List<GoodsDataModel> reditem, List<GoodsDataModel> addlist, GoodsDataModel item)
        {
            // Every snapshot line of the combo is queued once; lines already in addlist are
            // skipped, so a group split by both screens is not restored twice.
            foreach (var detail in reditem.Where(x => x.OrderComboID == item.OrderComboID))
            {
                if (!addlist.Contains(detail))
                {
                    addlist.Add(detail);
                }
            }
        }

        private bool PrintValidation(PrintJsonModel lastPrintOrderModel)
        {
            if (SelectItem == null)
            {
                return false;
            }
            // A null model means the order has no locally stored print data.
            if (lastPrintOrderModel == null)
            {
                TipMessageManager.ShowMessage("本地没有此订单无法打印");
                return false;
            }
            return true;
        }

        public override void ShortcutKey(KeyEventArgs e)
        {
            base.ShortcutKey(e);
            // The base handles the key first; F3 then prints, with the same checks as the print
            // command.
            if (e.Key == Key.F3)
            {
                Print();
            }
        }

        private static bool CheckPrintWindowIsOpen()
        {
            var lastwindow = PopWindowHelperNew.GetLastWindowObject();
            if (lastwindow != null && lastwindow.Content != null && lastwindow.Content is System.Windows.FrameworkElement
                && ((System.Windows.FrameworkElement)lastwindow.Content).DataContext != null
                && ((System.Windows.FrameworkElement)lastwindow.Content).DataContext is ICheckPrintWindow)
            {
                return ((ICheckPrintWindow)((System.Windows.FrameworkElement)lastwindow.Content).DataContext).IsOpenPrintWindow;
            }

            return false;

        }
    }

  
}
