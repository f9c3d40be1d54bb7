/*
 * Shows an order confirmation prompt. The constructor passes the callback to an
 * OrderConfirmNoticeViewModel that becomes the DataContext, F4 runs its confirm command, and
 * loading puts focus on the confirm button.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// OrderConfirmNotice.xaml 的交互逻辑
    /// </summary>
    public partial class OrderConfirmNotice : UserControl
    {
        OrderConfirmNoticeViewModel model = null;
        public OrderConfirmNotice(Action<bool> callBack)
        {
            this.model = new OrderConfirmNoticeViewModel(callBack);
            InitializeComponent();
            this.DataContext = this.model;
        }

        /// <summary>
        /// Handling F4 in the preview phase lets it reach the command whichever child has focus.
        /// The event is not marked handled.
        /// </summary>
        private void OrderConfirmNotice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //功能键F4 确认采购单
            if (e.Key == Key.F4)
            {
                OrderConfirmNoticeViewModel context = (this.DataContext as OrderConfirmNoticeViewModel);
                context.OrderConfirmCommand.Execute(null);
            }
        }

        private void OrderConfirmNotice_Loaded(object sender, RoutedEventArgs e)
        {
            btnOrderConfirm.Focus();
        }
    }
}
