/*
 * Code-behind for a recharge screen that builds a MembershipRechargeManagerViewModel from
 * ContextManager, the customer entity and a callback. Its two click handlers swap button styles so
 * that whichever button was clicked shows as selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// MembershipRechargeManager.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipRechargeManager : UserControl
    {
        MembershipRechargeManagerViewModel viewModel;

        public MembershipRechargeManager(CustomerEntity entity, Action<bool> action)
        {
            this.InitializeComponent();
            viewModel = new MembershipRechargeManagerViewModel(ContextManager, entity, action);
            this.DataContext = viewModel;
            ToggleView.Focus();
        }

        private void ToggleView_Click(object sender, RoutedEventArgs e)
        {
            // SetResourceReference resolves the style key from resources dynamically, so each
            // button picks up later changes to that resource entry.
            ToggleView.SetResourceReference(Button.StyleProperty, "selectedBtnStyle");
            TimeChargeCard.SetResourceReference(Button.StyleProperty, "unselectedBtnStyle");
        }

        private void TimeChargeCard_Click(object sender, RoutedEventArgs e)
        {
            ToggleView.SetResourceReference(Button.StyleProperty, "unselectedBtnStyle");
            TimeChargeCard.SetResourceReference(Button.StyleProperty, "selectedBtnStyle");
        }
    }
}
