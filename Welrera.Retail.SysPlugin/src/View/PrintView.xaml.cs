/*
 * Code-behind for four buttons: three open the BillPrint report designer for receipts, returns and
 * work-shift reports, and one opens the POS print configuration. Before a designer opens, data
 * built from a sample model is passed in. Receipts and returns get product properties from
 * PTypeBiz and five blank payments, while the shift report gets an empty PrintWorkShiftsModel. All
 * four handlers share the same open-window guard and the same error path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// PrintView.xaml 的交互逻辑
    /// </summary>
    public partial class PrintView : UserControl
    {
        public PrintView()
        {
            InitializeComponent();
        }

        private void PrintSettings_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                SysViewModel vm = (SysViewModel) this.DataContext;
                // IsOpenPrintWindow lives on the inherited SysViewModel and is shared by all four
                // buttons, so only one designer opens at a time. It is cleared after Design
                // returns or when opening fails.
                if (vm.IsOpenPrintWindow) return;
                vm.IsOpenPrintWindow = true;
                BillPrint bp = new BillPrint();
                PrintJsonModel model = GetpropList();

                // The JSON that GetDataJson builds for this report name goes to UpdatePosData
                // before Design opens the same report.
                bp.UpdatePosData(bp.GetDataJson(PrintParameters.ReceiptReportName, model));
                bp.Design(PrintParameters.ReceiptReportName);
                // Cleared only once Design has returned.
                vm.IsOpenPrintWindow = false;
            }
            catch (System.Exception ex)
            {
                // On any failure the details are logged and the flag is cleared so the buttons
                // work again. A new exception carrying only a fixed message is then thrown to the
                // caller.
                Loger.WriteErrorLog(ex.Message, ex);
                SysViewModel openVm = this.DataContext as SysViewModel;
                if (openVm != null) openVm.IsOpenPrintWindow = false;
                throw new System.Exception("打开配置出错");
            }
        }

        /// <summary>
        /// Fetches product properties using the signed-in user's company ID and auth token.
        /// </summary>
        private static PrintJsonModel GetpropList()
        {
            PTypeBiz biz = new PTypeBiz(CurrentAuthHelper.CurrentUser.CompanyID,
                CurrentAuthHelper.CurrentUser.AuthToken, null);

            IList<PTypePropEntity> list = biz.GetPTypePropEntities();
            PrintJsonModel model = new PrintJsonModel();
            model.LstOrderPayments = SetUserPaymentTypes(model);
            model.pTypePropList = list.ToList();
            return model;
        }

        /// <summary>
        /// Builds exactly five payment rows, each with an empty FullName.
        /// </summary>
        private static List<OrderPaymentsEntity> SetUserPaymentTypes(PrintJsonModel model)
        {
            OrderPaymentsEntity orderPayments = null;
            List<OrderPaymentsEntity> lstPayments = new List<OrderPaymentsEntity>();
            for (int k = 0; k < 5; k++)
            {
                orderPayments = new OrderPaymentsEntity();
                orderPayments.FullName = string.Empty;
                lstPayments.Add(orderPayments);
            }
            return lstPayments;
        }

        private void POSSettings_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                SysViewModel vm = (SysViewModel) this.DataContext;
                if (vm.IsOpenPrintWindow) return;
                vm.IsOpenPrintWindow = true;
                BillPrint bp = new BillPrint();
                // No report data is prepared before ShowPosCfg.
                bp.ShowPosCfg();
                vm.IsOpenPrintWindow = false;
            }
            catch (System.Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                SysViewModel openVm = this.DataContext as SysViewModel;
                if (openVm != null) openVm.IsOpenPrintWindow = false;
                throw new System.Exception("打开配置出错");
            }
        }

        private void ReturnPrint_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                SysViewModel vm = (SysViewModel) this.DataContext;
                if (vm.IsOpenPrintWindow) return;
                vm.IsOpenPrintWindow = true;
                BillPrint bp = new BillPrint();
                PrintJsonModel model = GetpropList();

                // Same steps as the receipt designer, but for the return report name.
                bp.UpdatePosData(bp.GetDataJson(PrintParameters.ReturnReportName, model));
                bp.Design(PrintParameters.ReturnReportName);
                vm.IsOpenPrintWindow = false;
            }
            catch (System.Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                SysViewModel openVm = this.DataContext as SysViewModel;
                if (openVm != null) openVm.IsOpenPrintWindow = false;
                throw new System.Exception("打开配置出错");
            }
        }

        private void WorkShiftPrint_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SysViewModel vm = (SysViewModel) this.DataContext;
                if (vm.IsOpenPrintWindow) return;
                vm.IsOpenPrintWindow = true;
                BillPrint bp = new BillPrint();
                PrintWorkShiftsModel model = new PrintWorkShiftsModel();
                // Uses GetWorkShiftDataJson with a newly built PrintWorkShiftsModel instead of the
                // product-property model.
                bp.UpdatePosData(bp.GetWorkShiftDataJson(PrintParameters.PrintWorkShiftReportName, model));
                bp.Design(PrintParameters.PrintWorkShiftReportName);
                vm.IsOpenPrintWindow = false;
            }
            catch (System.Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                SysViewModel openVm = this.DataContext as SysViewModel;
                if (openVm != null) openVm.IsOpenPrintWindow = false;
                throw new System.Exception("打开配置出错");
            }
        }
    }
}
