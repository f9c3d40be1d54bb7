/*
 * Member time-recharge panel. The constructor passes the customer entity and the result callback
 * to MembershipTimeRechargeViewModel, hands it the amount TextBox and sets it as DataContext. Two
 * PreviewTextInput handlers refuse any keystroke that would put the box text outside its pattern:
 * one is for amounts with up to two decimals, the other for whole counts. In touch mode, mouse
 * handlers on the money and count boxes open an on-screen number pad and write its result back
 * into the clicked box.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// MembershipTimeRecharge.xaml 的交互逻辑
    /// </summary>
    public partial class MembershipTimeRecharge : UserControl
    {
        public MembershipTimeRecharge(CustomerEntity entity, Action<bool> action)
        {
            InitializeComponent();
            var vm = new MembershipTimeRechargeViewModel(entity, action);
            // The view model receives the amount TextBox control itself, in addition to becoming
            // the DataContext on the next line.
            vm.textbox = textTimeRechargeAmount;
            this.DataContext = vm;
        }

        /// <summary>
        /// 验证是否为数字
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (String.IsNullOrWhiteSpace(e.Text))
                e.Handled = true;
            var textBox = sender as TextBox;
            // The check runs on the text as it would be with the new characters replacing the
            // selection at the caret, so "123.45" passes but "1234" and "1.234" are refused.
            Regex regex = new Regex(@"^\d{1,3}\.{0,1}\d{0,2}$");
            //输入整数正常，输入小数，先判断整数是否 \d+，如果是\d+那么输入的只能为. \d \d，如果不是\d+，输入的只能为\d
            e.Handled = !regex.IsMatch(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text));
        }

        /// <summary>
        /// 验证是否为数字
        /// </summary>
        private void TextBox_PreviewTextInput_Time(object sender, TextCompositionEventArgs e)
        {

            // This uses the same caret-aware check as the amount box, but allows only whole
            // numbers of one to five digits: "12345" passes, while "123456", "1.5" and "-1" are
            // refused.
            var textBox = sender as TextBox;
            Regex regex = new Regex(@"^\d{1,5}$");
            e.Handled = !regex.IsMatch(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text));
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //设置文本框获取焦点
            textTimeRechargeAmount.Focus();
        }

        /// <summary>
        /// Both mouse handlers below share this method. isFree and vipType are copied onto the
        /// PtypeShowEntity that is handed to the keypad.
        /// </summary>
        private void Txt_SingleClick(object sender, MouseButtonEventArgs e, bool isFree, Welrera.Retail.Common.CommonEnums.VIPRechargeType vipType)
        {
            var sysConfig = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
            // Nothing happens unless the company's TouchMode setting exists and equals "1". With
            // no such config row, or any other value, the click is ignored.
            if (sysConfig == null || !sysConfig.ConfigValue.Equals("1"))
            {
                return;
            }

            #region 触控键盘,数量
            var entity = new PtypeShowEntity();
            entity.IsFree = isFree;
            entity.ReNumberOrMoney = vipType;
            var view = new CalcAppNew(entity, "数量", Welrera.Retail.Entity.Enum.VchTypes.RetailBill, false, n =>
            {
                // A null result leaves the box unchanged. Otherwise the value is read from
                // entity.Count rather than from n, and written into the TextBox that raised the
                // click.
                if (n != null)
                {
                    //更新数量
                    ((TextBox)sender).Text = entity.Count.ToString();
                }
            });

            // The popup's close callback does nothing, so the text box is updated only through the
            // keypad callback above.
            PopWindowHelperNew.PopWindow(view, 418.0, 348.0, "数字键盘", isok =>
            {

            });
            #endregion 触控键盘,数量
        }

        /// <summary>
        /// 充值金额
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Txt_CurrentRechargeMoney(object sender, MouseButtonEventArgs e)
        {
            // The money box opens the keypad with isFree false and type VIPRechargeType.Beenus.
            Txt_SingleClick(sender, e, false, VIPRechargeType.Beenus);
        }

        /// <summary>
        /// 充值计次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Txt_CurrentRechargeNumber(object sender, MouseButtonEventArgs e)
        {
            // The count box opens the keypad with isFree true and type VIPRechargeType.TimesLeft.
            Txt_SingleClick(sender, e, true, VIPRechargeType.TimesLeft);
        }
    }
}
