/*
 * Code-behind for a popup that edits one product line's price, count, discount or discounted price
 * through a CalcAppNewViewModel. The constructor turns the mode string into a PtypeModifyType that
 * chooses which box gets focus and how many decimals key-up validation allows. Two validation
 * paths run on each box: TextChanged rejects insertions that do not parse as a double, and KeyUp
 * drops the last typed character when the view model's IsNumberString check fails. Enter runs the
 * confirm command, and losing focus records in the view model which box was last left.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Common.ViewModel;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// CalcAppNew.xaml 的交互逻辑
    /// </summary>
    public partial class CalcAppNew : UserControl
    {
        CalcAppNewViewModel model = null;
        public CalcAppNew(PtypeShowEntity ptypeModel, String type, VchTypes vchType, bool isBillReturn, System.Action<PtypeShowEntity> callAction, Func<decimal> func = null)
        {
            InitializeComponent();
            // The enum is kept for this control, while the view model receives the original mode
            // string.
            this.type = SetModifyType(type);
            model = new CalcAppNewViewModel(ptypeModel, type, vchType, callAction, isBillReturn, func);
            model.txtNumber = txtNumber;
            model.txtDisPrice = txtDisPrice;
            this.DataContext = model;
        }
        private PtypeModifyType type;
        private void CalcApp_Loaded(object sender, RoutedEventArgs e)
        {
            // After the confirm button, keyboard focus moves to the entry box for the mode; text
            // is selected so the first keystroke replaces it.
            appBtnConfirm.Focus();
            switch (type)
            {
                case PtypeModifyType.Price: //单价
                case PtypeModifyType.Count://数量
                case PtypeModifyType.Discount: //手动折扣
                    txtNumber.SelectAll();
                    System.Windows.Input.Keyboard.Focus(txtNumber);
                    break;
                case PtypeModifyType.PriceAfterDiscount://折后单价
                    txtDisPrice.SelectAll();
                    System.Windows.Input.Keyboard.Focus(txtDisPrice);
                    break;
            }

        }
        private PtypeModifyType SetModifyType(String tmpType)
        {
            // Both "单价" and "退货单价" map to Price, and any unlisted string falls back to Price as
            // well.
            switch (tmpType)
            {
                case "数量":
                    return PtypeModifyType.Count;
                case "折扣":
                    return PtypeModifyType.Discount;
                case "折后单价":
                    return PtypeModifyType.PriceAfterDiscount;
                case "单价":
                    return PtypeModifyType.Price;
                case "退货单价":
                    return PtypeModifyType.Price;
            }
            return PtypeModifyType.Price;
        }

        private void txtNumber_KeyUp(object sender, KeyEventArgs e)
        {
            // Count and Price allow 4 decimals and Discount and PriceAfterDiscount allow 3; the
            // discounted-price box's own KeyUp always passes 4.
            int deci = 4;
            if (type == PtypeModifyType.Discount || type == PtypeModifyType.PriceAfterDiscount)
            {
                deci = 3;
            }
            SetTextChange(sender, deci);
        }

        private void SetTextChange(object sender, int deci)
        {

            var txt = sender as TextBox;
            var model = this.DataContext as CalcAppNewViewModel;
            var number = txt.Text;
            // Drops the character just before the caret when the text fails validation; one keystroke can add just
            // one character, so one removal is enough.
            if (!model.IsNumberString(number, deci) &&
                    !string.IsNullOrEmpty(number))
            {
                // With the caret at 0 the last character is dropped instead, since pos - 1 would
                // be -1; for example "12a" with the caret at 3 becomes "12" with the caret at 2.
                int pos = txt.SelectionStart > 0 ? txt.SelectionStart : number.Length;
                txt.Text = number.Remove(pos - 1, 1);
                txt.SelectionStart = pos - 1;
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

        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            TextChange[] array = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(array, 0);
            int _Offset = array[0].Offset;
            // Only insertions are checked: "12" plus "a" typed at offset 2 gives "12a", which does
            // not parse, so the inserted span is cut and the caret goes back to 2. A lone "." or
            // "-" in an empty box also fails to parse and is removed.
            if (array[0].AddedLength > 0)
            {
                double newValue = 0;
                if (!double.TryParse(txt.Text, out newValue))
                {
                    txt.Text = txt.Text.Remove(_Offset, array[0].AddedLength);
                    txt.Select(_Offset, 0);
                }
            }
            // Text made only of whitespace is cleared to an empty string.
            if (string.IsNullOrWhiteSpace(txt.Text))
            {
                txt.Text = string.Empty;
            }
        }

        private void txtDisPrice_KeyUp(object sender, KeyEventArgs e)
        {
            SetTextChange(sender, 4);
        }

        private void CalcAppNew_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var model = this.DataContext as CalcAppNewViewModel;
                model.ConfrimArgCommand.Execute(null);
            }
        }

        private void txtNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            // Records in the view model that the count/price box was the last one left ("num");
            // the discounted-price box records "dis".
            model.txtType = "num";
        }

        private void txtDisPrice_LostFocus(object sender, RoutedEventArgs e)
        {
            model.txtType = "dis";
        }
    }
}
