/*
 * Code-behind for a password entry control that builds its view model from the caller's arguments,
 * makes it the data context, and keeps keyboard focus on the password box.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using log4net;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common.Controls.Action
{
    /// <summary>
    /// InputStorePass.xaml 的交互逻辑
    /// </summary>
    public partial class InputStorePass : UserControl
    {
        public InputStorePass(Func<string, int> callback, OperatorEventLogEnum operatorEventLogEnum,  CustomerConsumeEntity cusConsume = null)
        {
            this.InitializeComponent();
            var viewModel = new InputStorePassViewModel(callback, operatorEventLogEnum, cusConsume);
            this.DataContext = viewModel;
            // Gives the view model the box so it can refocus it after a validation error.
            viewModel.txtBox = txtPass;
            if (viewModel.LableText != "门店密码")
            {
                // Only the store-password label keeps the second input binding; for the
                // pay-password modes it is dropped, which assumes the box defines at least two
                // bindings.
                txtPass.InputBindings.RemoveAt(1);
            }
        }

        private void InputStorePass_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            txtPass.Focus();
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            txtPass.Focus();
        }
    }
}
