/*
 * A money-entry view backed by PreFeeViewModel. The money box gets focus on load, and F2 runs the
 * view model's TakeOutMoneyCommand. In touch mode, a double-click on the box opens a numeric
 * keypad that writes the entered value back into it.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PreFeeView.xaml 的交互逻辑
    /// </summary>
    public partial class PreFeeViewNew : UserControl
    {
        private PreFeeViewModel datacontext;
        public PreFeeViewNew()
        {
            datacontext = new PreFeeViewModel();
            InitializeComponent();
            this.DataContext = datacontext;
        }

        private void UserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            txtMoney.Focus();
        }

        private void UserControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                datacontext.TakeOutMoneyCommand.Execute(null);
            }
        }

        private void txtMoney_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var sysConfig = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
            // Touch mode counts as on only when the company's TouchMode setting is exactly "1";
            // otherwise a double-click does nothing here.
            if (sysConfig != null && sysConfig.ConfigValue.Equals("1"))
            {
                // The keypad edits a temporary PtypeShowEntity. After a non-null result, its Count
                // is copied as text into the box that was double-clicked.
                PtypeShowEntity ptype = new PtypeShowEntity();
                CalcAppNew calcApp = new CalcAppNew(ptype, "数量", VchTypes.AllBill, null, false, arg =>
                {
                    if (arg != null)
                    {
                        ((TextBox)sender).Text = ptype.Count.ToString();
                    }
                });
                PopWindowHelperNew.PopWindow(calcApp, 330, 330, "数字键盘", arg =>
                {
                });
            }

        }
    }
}
