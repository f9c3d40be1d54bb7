/*
 * Shows the verification form for one selected online order. The constructor hands the order, this
 * control and the caller's callback to OrderVerificationViewModel, which does the work, and gives
 * it the order-number text box. That box gets focus on load, and F3 runs the view model's confirm
 * command.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using CentralApiSdk.Domain;
using System.Windows.Threading;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.ErpPromo;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// OrderVerificationNew.xaml 的交互逻辑
    /// </summary>
    public partial class OrderVerificationNew : UserControl
    {
        OrderVerificationViewModel model = null;
        public OrderVerificationNew(EshopDeliverEntity selectedItem, Action<bool> callBack)
        {
            // With no order, the constructor returns before InitializeComponent, so the control
            // has no content and no DataContext.
            if (selectedItem == null)
            {
                return;
            }
            InitializeComponent();

            model = new OrderVerificationViewModel(this, selectedItem, callBack);
            model.txtOrderNum = txtOrderNum;
            this.DataContext = model;
        }
        private void OrderVerification_Loaded(object sender, RoutedEventArgs e)
        {
            txtOrderNum.Focus();
        }

        private void OrderVerification_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
            {
                var objVM = this.DataContext as OrderVerificationViewModel;
                objVM.OrderVerificationConfirmCommand.Execute(null);
            }
        }
    }
}
