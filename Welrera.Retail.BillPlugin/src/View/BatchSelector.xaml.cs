/*
 * Holds the key and text filters for the number boxes that a style places in the batch grid. Each
 * box takes only a non-negative decimal with at most four decimal places. The key filter blocks
 * most non-digit keys before they reach the box. The text-change handler then reverts any
 * insertion that does not parse and trims extra decimals.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// BatchSelector.xaml 的交互逻辑
    /// </summary>
    public partial class BatchSelector
    {
        public BatchSelector(PtypeShowEntity pmodel,bool visiCout,Action<IList<GoodsStockBatchShowEntity>> callback)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keys up to Escape, such as Back, Tab and Enter, pass through untouched. Keypad digits
        /// and top-row digits without Shift are accepted, and a second decimal point is blocked, so
        /// in "1.5" another "." does nothing. Every other key is swallowed.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key <= Key.Escape) return;
            TextBox textBox = sender as TextBox;
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || e.Key == Key.Decimal || e.Key.ToString() == "Tab")
            {
                if (textBox.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod)//仅判定数字
                     && e.KeyboardDevice.Modifiers != ModifierKeys.Shift) //不是Shift+Number
            {
                if (textBox.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else
                e.Handled = true;
        }

        /// <summary>
        /// After invalid input is reverted, extra decimals are cut: for "1.234567", idx = 1 and len
        /// = 6, so 2 characters are dropped to give "1.2345".
        /// </summary>
        private void TextBox_TextChanged4(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            SetTextChange(sender, e);
            int idx = tb.Text.IndexOf('.');
            if (idx >= 0)
            {
                int len = tb.Text.Length - idx - 1;
                if (len > 4)
                {
                    SetTextAndSelection(tb.Text.Substring(0, tb.Text.Length - (len - 4)), tb);
                }
            }
        }

        /// <summary>
        /// Only the first change is checked. If the inserted text makes the whole value fail
        /// double.TryParse, the insertion is removed at its offset and the caret stays there, so
        /// "12" plus "a" goes back to "12". Resetting Text raises the event again as a pure
        /// removal, which this check skips.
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
                double m;
                if (!double.TryParse(input.Text, out m))
                {
                    input.Text = input.Text.Remove(i, tc[0].AddedLength);
                    input.Select(i, 0);
                }
            }
            if (string.IsNullOrWhiteSpace(input.Text))
            {
                input.Text = "";
            }
        }

        /// <summary>
        /// Puts the caret after the new text, so the user can go on typing at the end.
        /// </summary>
        private void SetTextAndSelection(string text, TextBox textbox)
        {
            int selectIndex = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = selectIndex;
        }


        private void BatchSelector_OnKeyUp(object sender, KeyEventArgs e)
        {
           
        }

       
    }
}
