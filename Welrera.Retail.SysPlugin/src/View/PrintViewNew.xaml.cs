/*
 * Opens print-layout designers and the POS print configuration when buttons are pressed.
 * SysViewModel.IsOpenPrintWindow ensures only one of them opens at a time. The receipt, return and
 * change designers get report data built from the company's product properties and five blank
 * payment rows. The work-shift designer gets an empty model instead. After each window call
 * returns, a background thread queues work on the UI dispatcher that waits until the topmost popup
 * no longer reports an open print window, then focuses this view. On any error the flag is reset,
 * the error is logged, and a new generic exception is thrown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.SysPlugin.ViewModel;
using GalaSoft.MvvmLight.Threading;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// PrintView.xaml 的交互逻辑
    /// </summary>
    public partial class PrintViewNew
    {
        //处理多次出发
        Thread thread = null;
        public PrintViewNew()
        {
            InitializeComponent();
        }

        private void PrintSettings_OnClick(object sender, RoutedEventArgs e)
        {
            // The cast is outside the try, so if the data context is not a SysViewModel the
            // InvalidCastException goes straight to the caller.
            var model = (SysViewModel)this.DataContext;
            try
            {
                // IsOpenPrintWindow guards against re-entry: a second click while a print window
                // is open returns at once.
                if (model.IsOpenPrintWindow)
                {
                    return;
                }
                model.IsOpenPrintWindow = true;
                var bill = new BillPrint();
                var printModel = GetpropList();
                // The report data is set from GetpropList's model before Design opens the receipt
                // layout.
                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ReceiptReportName, printModel));
                bill.Design(PrintParameters.ReceiptReportName);
                // The flag is cleared only after Design returns; CheckPrintWin then waits on the
                // UI thread for any open print window before moving focus back here.
                model.IsOpenPrintWindow = false;
                CheckPrintWin();
            }
            catch (System.Exception ex)
            {
                model.IsOpenPrintWindow = false;
                Loger.WriteErrorLog(ex.Message, ex);
                // The original exception survives only in the log; callers get a new exception
                // with a fixed message and no inner exception.
                throw new System.Exception("打开配置出错");
            }
        }

        private static PrintJsonModel GetpropList()
        {
            // Reads the signed-in user's company ID and token, so CurrentAuthHelper.CurrentUser
            // must be set before any designer button is used.
            var biz = new PTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, null); ;
            var propList = biz.GetPTypePropEntities();
            var model = new PrintJsonModel();
            // The model carries five blank payment rows plus the company's product property list.
            model.LstOrderPayments = SetUserPaymentTypes(model);
            model.pTypePropList = propList.ToList();
            return model;
        }


        private static List<OrderPaymentsEntity> SetUserPaymentTypes(PrintJsonModel model)
        {
            OrderPaymentsEntity opay = null;
            var result = new List<OrderPaymentsEntity>();
            // Always yields exactly five entries, each with FullName set to an empty string and
            // every other field at its default.
            for (var i = 0; i < 5; i++)
            {
                opay = new OrderPaymentsEntity();
                opay.FullName = string.Empty;
                result.Add(opay);
            }
            return result;
        }
        private void POSSettings_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (SysViewModel)this.DataContext;
            try
            {
                if (model.IsOpenPrintWindow)
                {
                    return;
                }
                model.IsOpenPrintWindow = true;
                var bill = new BillPrint();
                // Unlike the designer handlers, the POS config window is opened without any report
                // data.
                bill.ShowPosCfg();
                model.IsOpenPrintWindow = false;
                CheckPrintWin();
            }
            catch (System.Exception ex)
            {
                model.IsOpenPrintWindow = false;
                Loger.WriteErrorLog(ex.Message, ex);
                throw new System.Exception("打开配置出错");
            }

        }
        private void ReturnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            var model = (SysViewModel)this.DataContext;
            try
            {
                if (model.IsOpenPrintWindow)
                {
                    return;
                }
                model.IsOpenPrintWindow = true;
                var bill = new BillPrint();
                var printModel = GetpropList();
                // Same flow as the receipt handler, but for the return report layout.
                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ReturnReportName, printModel));
                bill.Design(PrintParameters.ReturnReportName);
                model.IsOpenPrintWindow = false;
                CheckPrintWin();
            }
            catch (System.Exception ex)
            {
                model.IsOpenPrintWindow = false;
                Loger.WriteErrorLog(ex.Message, ex);
                throw new System.Exception("打开配置出错");
            }
        }

        private void WorkShiftPrint_Click(object sender, RoutedEventArgs e)
        {
            var model = (SysViewModel)this.DataContext;
            try
            {
                if (model.IsOpenPrintWindow)
                {
                    return;
                }
                model.IsOpenPrintWindow = true;
                var bill = new BillPrint();
                // The work-shift layout gets an empty PrintWorkShiftsModel instead of the property
                // and payment data from GetpropList.
                bill.UpdatePosData(bill.GetWorkShiftDataJson(PrintParameters.PrintWorkShiftReportName, new PrintWorkShiftsModel()));
                bill.Design(PrintParameters.PrintWorkShiftReportName);
                model.IsOpenPrintWindow = false;
                CheckPrintWin();
            }
            catch (System.Exception ex)
            {
                model.IsOpenPrintWindow = false;
                Loger.WriteErrorLog(ex.Message, ex);
                throw new System.Exception("打开配置出错");
            }
        }

        /// <summary>
        /// 交接班不打印
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChangePrint_Click(object sender, RoutedEventArgs e)
        {
            var model = (SysViewModel)this.DataContext;
            try
            {
                if (model.IsOpenPrintWindow)
                {
                    return;
                }
                model.IsOpenPrintWindow = true;
                var bill = new BillPrint();
                var printModel = GetpropList();
                // Same flow as the receipt handler, but for the change report layout.
                bill.UpdatePosData(bill.GetDataJson(PrintParameters.ChangeReportName, printModel));
                bill.Design(PrintParameters.ChangeReportName);
                model.IsOpenPrintWindow = false;
                CheckPrintWin();
            }
            catch (System.Exception ex)
            {
                model.IsOpenPrintWindow = false;
                Loger.WriteErrorLog(ex.Message, ex);
                throw new System.Exception("打开配置出错");
            }
        }
        //检查打印窗体是否关闭，关闭则将焦点指向
        private void CheckPrintWin()
        {
            // Each call replaces the thread field with a new thread; SetPrintViewFocus sets the
            // field back to null once focus is restored.
            thread = new Thread(SetPrintViewFocus);
            // As a background thread it does not keep the process alive when the application
            // exits.
            thread.IsBackground = true;
            thread.Start();
        }
        //设置焦点
        private void SetPrintViewFocus()
        {
            //置焦点到父窗体
            var pvn = this;
            // Because this runs on the background thread, the delegate is queued on the UI
            // dispatcher, so both the wait loop and the focus change run on the UI thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                var isintoWhile = true;
                while (isintoWhile)
                {
                    // Polls with no delay until CheckPrintWindowIsOpen returns false, and occupies
                    // the UI thread for as long as the loop repeats.
                    isintoWhile = CheckPrintWindowIsOpen();
                }
                thread = null;
                //设置焦点
                pvn.Focusable = true;
                // Focusable is set first because Focus has no effect on an element that cannot
                // take focus.
                pvn.Focus();
            });

        }
        //打印窗口是否打开
        private bool CheckPrintWindowIsOpen()
        {
            // Only the most recent popup from PopWindowHelperNew is checked.
            IMessageWindow win = PopWindowHelperNew.GetLastWindowObject();
            // Each test guards the next one. No popup, null content, content that is not a
            // FrameworkElement, or a data context that does not implement ICheckPrintWindow all
            // lead to false, which ends the wait loop.
            if (win != null &&
                win.Content != null &&
                win.Content is FrameworkElement
                && (((FrameworkElement)win.Content).DataContext != null) &&
                (((FrameworkElement)win.Content).DataContext) is ICheckPrintWindow)
            {
                // Example: if the last popup's data context implements ICheckPrintWindow and
                // reports IsOpenPrintWindow true, this returns true and polling continues.
                return ((ICheckPrintWindow)((FrameworkElement)win.Content).DataContext).IsOpenPrintWindow;
            }
            else
                return false;
        }
    }
}
