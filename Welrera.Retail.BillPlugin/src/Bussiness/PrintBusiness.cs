/*
 * Prints the current shift's last bill and forwards totals to the customer display. The shared
 * Instance registers two messenger handlers when it is built. A ScreenOut message carries
 * "total|type" and is drawn through a fresh BillPrint. A PrintLastOrder message reprints the
 * latest retail bill. Before printing, combo items marked to print by name are collapsed into one
 * summary line each. Input focus is then sent back through a SetFocus message.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    using System;

    public class PrintBusiness : ViewModelBase
    {
        public int TimeDelay { get; set; }
        private BillPrint bill;

        public PrintBusiness()
        {
            Messenger.Default.Unregister(MessengerEnum.ScreenOut);
            // The payload must split on '|' into exactly two parts, e.g. "35.50|1" gives total
            // "35.50" and type 1; other shapes are ignored, and a non-numeric type makes
            // Convert.ToInt32 throw.
            Messenger.Default.Register<string>(this, MessengerEnum.ScreenOut, (arg) =>
            {
                // A new BillPrint is made for every message, so ScreenOut always draws through the
                // one made by the latest message.
                bill = new BillPrint();
                if (!string.IsNullOrEmpty(arg))
                {
                    string[] args = arg.Split('|');
                    if (args != null && args.Count() == 2)
                    {
                        string total = args[0].ToString();
                        int type = Convert.ToInt32(args[1]);
                        ScreenOut(total, type);
                    }
                }
            });

            Messenger.Default.Unregister(MessengerEnum.PrintLastOrder);
            // The message payload is ignored; this handler always reprints a retail bill.
            Messenger.Default.Register<string>(this, MessengerEnum.PrintLastOrder, (args) =>
                {
                    PrintLastOrder(VchTypes.RetailBill);
                });
        }

        public void PrintLastOrder(VchTypes vchtype = VchTypes.RetailBill)
        {
            try
            {
                string comid = CurrentAuthHelper.CurrentUser.CompanyID;
                OrderBiz orderBiz = new OrderBiz(comid);
                // Looks up the last order of the given bill type in the current user's work shift.
                PrintJsonModel printModel = orderBiz.GetLastOrderPrintModel(CurrentAuthHelper.CurrentUser.WorkId,(int)vchtype);
                if (printModel == null)
                {
                    TipMessageManager.ShowMessage("本班次没有上一单数据");
                    // This early return also skips the focus dispatch at the end of the method.
                    return;
                }

                SetOrderModelPrint(printModel);
                // TotalNum is summed only after combos are collapsed, so it counts each summary
                // line's quantity instead of the removed item lines.
                printModel.TotalNum = printModel.PrintDataModels.Select(o => o.GoodsNum).Sum();

                BillPrint print = new BillPrint();
                string reportName = GetReportName(vchtype);
                print.UpdatePosData(print.GetDataJson(reportName, printModel));
                print.Print(reportName);
            }
            catch (Exception es)
            {
                // On failure, focus is requested here and again by the dispatch below.
                Messenger.Default.Send<string>("setfocus", MessengerEnum.SetFocus);
                Loger.WriteErrorLog(es.Message, es);
                TipMessageManager.ShowMessage("打印异常,详情请查看安装路径下日志");
            }

            DispatcherHelper.CheckBeginInvokeOnUI(new Action(() => { 
                                       Messenger.Default.Send<string>("setfocus", MessengerEnum.SetFocus);
                                    }));
        }

        /// <summary>
        /// Any bill type other than retail, return or exchange falls back to the receipt report.
        /// </summary>
        private string GetReportName(VchTypes vchtype)
        {
            if (vchtype == VchTypes.RetailBill)
            {
                return PrintParameters.ReceiptReportName;
            }
            else if (vchtype == VchTypes.RetailBackBill)
            {
                return PrintParameters.ReturnReportName;
            }
            else if (vchtype == VchTypes.RetailChangeBill)
            {
                return PrintParameters.ChangeReportName;
            }
            return PrintParameters.ReceiptReportName;
        }

        //已下单打印把套餐里的商品明细去掉
        private void SetOrderModelPrint(PrintJsonModel orderModel)
        {
            // Item lines are gathered first and removed after every combo is processed.
            var delList = new List<GoodsDataModel>();
            if (orderModel.OrderCombos != null && orderModel.OrderCombos.Any())
            {
                foreach (var item in orderModel.OrderCombos)
                {
                    // Combos with zero or negative quantity are skipped, keeping their item lines
                    // and adding no summary line.
                    if (item.Qty <= decimal.Zero)
                    {
                        continue;
                    }

                    if (item.IsPrintName)
                    {
                        // Only combo item lines with a positive quantity that belong to this combo
                        // are removed.
                        var lstDel =
                            orderModel.PrintDataModels.Where(
                                x =>
                                x.OrderComboID == item.ComboID && x.IsCombo && x.GoodsNum > decimal.Zero);

                        delList.AddRange(lstDel);

                        var combodata = GetGoodsDataByCombo(item);
                        orderModel.PrintDataModels.Add(combodata);
                    }
                }   
            }
            
            foreach (var item in delList)
            {
                orderModel.PrintDataModels.Remove(item);
            }
        }

        /// <summary>
        /// The summary line prices the combo at its own price with discount 1, so the subtotal is
        /// price × qty, e.g. 15.00 × 2 = 30.00.
        /// </summary>
        public GoodsDataModel GetGoodsDataByCombo(OrderCombosShowEntity combo)
        {
            GoodsDataModel item = new GoodsDataModel()
            {
                Discount = decimal.One,
                GoodsName = combo.ComboName,
                GoodsNum = combo.Qty,
                GoodsCode = combo.ComboCode,
                GoodsPrice = combo.Price,
                OrderComboID = combo.ComboID,
                JPrice = combo.Price,
                SalePrice = combo.Price,
                SubTotal = combo.Price * combo.Qty,
            };
            return item;
        }

        /// <summary>
        /// If no ScreenOut message has arrived yet, bill is null; the resulting exception is caught
        /// and logged, not rethrown.
        /// </summary>
        public void ScreenOut(string total, int type)
        {

            try
            {
                bill.ScreenOut(type, total);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("客显屏：" + DateTime.Now.ToString() + ex.Message);
            }
        }

        /// <summary>
        /// Building this instance runs the constructor, which registers the messenger handlers
        /// above.
        /// </summary>
        public static readonly PrintBusiness Instance = new PrintBusiness();
    }
}
