/*
 * Code-behind for a recharge form. It builds a MembershipRechargeViewModel from the customer
 * entity and a callback, hands it the amount text box, and makes it the DataContext. Typed input
 * is filtered so the resulting text keeps a short decimal form. When the company's TouchMode
 * setting is "1", clicking an amount field opens a numeric keypad popup, and the keypad's count is
 * written back into the clicked text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;
using System.Text.RegularExpressions;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common;
using System.Windows.Markup;
using Welrera.Retail.Common.Helper;
using CommonEnums = Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// MembershipRecharge.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipRecharge : UserControl
    {
        MembershipRechargeViewModel viewModel;


        public MembershipRecharge(CustomerEntity entity, Action<bool> action)
        {
            this.InitializeComponent();
            viewModel = new MembershipRechargeViewModel(entity, action);
            // Set after InitializeComponent so the view model receives the loaded amount text box.
            viewModel.textbox = textRechargeAmount;
            this.DataContext = viewModel;
        }

        //只允许输入小数
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var txtbox = sender as TextBox;
            // Checks the text as it would be with the typed text replacing the selection at the caret, which allows 1 to 3 integer
            // digits and up to 2 decimals. For example "123.45" and "12." pass, while "1234",
            // "12.345" and ".5" are rejected.
            Regex re = new Regex(@"^\d{1,3}\.{0,1}\d{0,2}$");   //设置验证模式为数字或小数点，并且小数点后只能输入两个数字
            // The test runs on the text as it would look after the input, with the selection
            // removed and e.Text inserted at SelectionStart. Setting Handled to true cancels the
            // keystroke.
            string proposed = txtbox.Text.Remove(txtbox.SelectionStart, txtbox.SelectionLength).Insert(txtbox.SelectionStart, e.Text);
            e.Handled = !re.IsMatch(proposed);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            textRechargeAmount.Focus();
        }

        private void Txt_SingleClick(object sender, MouseButtonEventArgs e, bool isFree, CommonEnums.VIPRechargeType vipType)
        {
            // The setting is looked up by name for the current user's company; a missing setting
            // or any value other than "1" means no popup.
            SysConfigEntity config = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);

            if (config != null && config.ConfigValue.Equals("1"))
            {
                PtypeShowEntity ptype = new PtypeShowEntity();
                ptype.IsFree = isFree;
                ptype.ReNumberOrMoney = vipType;
                CalcAppNew CalcPop = new Common.Controls.CalcAppNew(ptype, "数量",
                    Entity.Enum.VchTypes.Null,
                    false,
                    (arg) =>
                    {
                        if (arg != null)
                        {
                            TextBox txt = sender as TextBox;
                            // Runs only when the popup passes a non-null argument; the value
                            // written is ptype.Count, not arg itself.
                            txt.Text = ptype.Count.ToString();
                        }
                    });
                PopWindowHelperNew.PopWindow(CalcPop, 418, 348, "数字键盘", (arg) =>
                {
                }, false);
            }
        }

        private void Txt_CurrentRechargeMoney(object sender, MouseButtonEventArgs e)
        {
            Txt_SingleClick(sender, e, false, CommonEnums.VIPRechargeType.RechargeMoney);
        }


        private void Txt_CurrentFreeMoney(object sender, MouseButtonEventArgs e)
        {
            // Differs from the handler above only in passing isFree as true; both use the
            // RechargeMoney recharge type.
            Txt_SingleClick(sender, e, true, CommonEnums.VIPRechargeType.RechargeMoney);
        }
    }
}
