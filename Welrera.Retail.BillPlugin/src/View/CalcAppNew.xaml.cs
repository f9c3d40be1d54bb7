/*
 * Edits one value of a product line, either count, price, discount or discounted price, chosen by
 * a text label. The label becomes a PtypeModifyType, which decides which box gets focus on load
 * and how many decimals it accepts. The view model receives the product, the callback and direct
 * references to both text boxes. Key-up handlers delete the character that breaks the view model's
 * number check. Enter runs the confirm command, and leaving a box records which box it was in
 * txtType.
 */
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.ViewModel;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// CalcAppNew.xaml 的交互逻辑
    /// </summary>
    public partial class CalcAppNew 
    {
        /// <summary>
        /// The same instance serves as DataContext; SetTextChange reads it back from DataContext.
        /// </summary>
        CalcAppNewViewModel model = null;
        /// <summary>
        /// Set once in the constructor from the label and read on load and on every key-up in
        /// txtNumber.
        /// </summary>
        PtypeModifyType type;

        public CalcAppNew(PtypeShowEntity ptypeModel, string type, VchTypes vchType,
            PromotionShowEntity cbShowEntity, bool isBillReturn, Action<PtypeShowEntity> callAction, Func<decimal> func = null)
        {
            InitializeComponent();
            this.type = SetModifyType(type);
            model = new CalcAppNewViewModel(ptypeModel, type, vchType, callAction, isBillReturn ,func);
            // The view model works on these boxes directly, so they must be assigned after
            // InitializeComponent.
            model.txtNumber = txtNumber;
            model.txtDisPrice = txtDisPrice;
            this.DataContext=model;
        }

        /// <summary>
        /// The confirm button takes focus first; for the listed types, keyboard focus then moves to
        /// the input box with its text selected, so typing replaces the old value.
        /// </summary>
        private void CalcApp_Loaded(object sender, RoutedEventArgs e)
        {

            appBtnConfirm.Focus();
            switch (type)
            {
                case PtypeModifyType.Price:
                case PtypeModifyType.Count:
                case PtypeModifyType.Discount:
                    this.txtNumber.SelectAll();
                    Keyboard.Focus(txtNumber);
                    break;
                case PtypeModifyType.JPrice:
                    this.txtDisPrice.SelectAll();
                    Keyboard.Focus(txtDisPrice);
                    break;
            }
        }

        /// <summary>
        /// Both price labels map to Price, and any label not listed also falls back to Price.
        /// </summary>
        private PtypeModifyType SetModifyType(string tmpType)
        {
            switch (tmpType)
            {
                case "数量":
                    return PtypeModifyType.Count;
                case "折扣":
                    return PtypeModifyType.Discount;
                case "折后单价":
                    return PtypeModifyType.JPrice;
                case "单价":
                    return PtypeModifyType.Price;
                case "退货单价":
                    return PtypeModifyType.Price;
            }
            return PtypeModifyType.Price;
        }

        /// <summary>
        /// Count and Price accept 4 decimals, while Discount and JPrice accept 3, so with Discount
        /// "0.9555" loses its last digit.
        /// </summary>
        private void txtNumber_KeyUp(object sender, KeyEventArgs e)
        {
            var deci = 4;
            if (type == PtypeModifyType.Discount || type == PtypeModifyType.JPrice)
            {
                deci = 3;
            }
            SetTextChange(sender, deci);
        }

        /// <summary>
        /// Drops the character just before the caret whenever the text fails the view model's
        /// decimal check, e.g. with deci 3 "0.9555" becomes "0.955"; empty text is left alone.
        /// </summary>
        private void SetTextChange(object sender, int deci)
        {
            var txt = sender as TextBox;
            var model = this.DataContext as CalcAppNewViewModel;
            var str = txt.Text;
           //deci是小数位的长度
            if (!model.IsNumberString(str, deci) && !string.IsNullOrEmpty(str))
            {
                // A caret at position 0 is treated as the end, so the last character is dropped,
                // for example "12a" becomes "12".
                int pos = txt.SelectionStart > 0 ? txt.SelectionStart : str.Length;
                txt.Text = str.Remove(pos - 1, 1);
                //SelectionStart用以设置或返回文本框文本内光标开始位置;
                txt.SelectionStart = pos - 1;
                return;
            }
        }


        private void txtDisPrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetTextChange(sender, e);
        }

        private void txtNumber_TextChanged(object sender, TextChangedEventArgs e)
        { 
            SetTextChange(sender, e);
        }

        /// <summary>
        /// This follows the same rule as the filter in BatchSelector: an insertion that makes the
        /// text unparsable is removed at its offset.
        /// </summary>
        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            var input = sender as TextBox;
            var tc = new TextChange[e.Changes.Count];
            //第一次输入 没有 text length 为0  用这个tc[0].AddedLength 来判定 新输入的TEXT 长度为1
            e.Changes.CopyTo(tc, 0);
            int i = tc[0].Offset;
            //如果小于0  是删除 那么tc[0].RemovedLength 为删除文本的长度
            if (tc[0].AddedLength > 0)
            {
                //如果多于1个   说明是粘贴
                double m;
                if (!double.TryParse(input.Text, out m))
                {
                        input.Text = input.Text.Remove(i, tc[0].AddedLength);
                        //输入字符 光标移到下一个，删除字符 光标停止移动
                        input.Select(i, 0);
                }
            }
            if (string.IsNullOrWhiteSpace(input.Text))
            {
                input.Text = String.Empty;
            }
        }

        /// <summary>
        /// The discounted-price box always allows 4 decimals, whatever the modify type is.
        /// </summary>
        private void txtDisPrice_KeyUp(object sender, KeyEventArgs e)
        {
            SetTextChange(sender, 4);
        
        }

        /// <summary>
        /// Enter anywhere in the control confirms, which depends on DataContext still being the
        /// CalcAppNewViewModel.
        /// </summary>
        private void CalcAppNew_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var dataContext = this.DataContext as CalcAppNewViewModel;
                dataContext.ConfrimArgCommand.Execute(null);
            }
        }

        /// <summary>
        /// Tells the view model that the number box was the last one left.
        /// </summary>
        private void txtNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            model.txtType = "num";
        }

        private void txtDisPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            model.txtType = "dis";
        }
    }
}
