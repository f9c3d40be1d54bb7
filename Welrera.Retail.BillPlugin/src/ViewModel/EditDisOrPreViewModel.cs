/*
 * Drives the keypad dialog for a whole-bill discount or amount. Keypad keys edit the text, and
 * each edit is kept only if the result still matches the number pattern. Confirm checks the
 * permission and the range, then passes the text to the callback and closes. The view must set
 * textDisOrPre before any key is pressed.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 整单折扣/整单优惠输入框的ViewModel
    /// </summary>
    public class EditDisOrPreViewModel : SelectorBaseViewModel
    {
        /// <summary>
        /// 输入框
        /// </summary>
        public TextBox textDisOrPre { get; set; }
        private string txtDisOrPre;
        private Action<string> callback;

        /// <param name="txtshow">"整单折扣" 或 "整单优惠"</param>
        /// <param name="isEnable">是否有修改权限</param>
        /// <param name="txtDicOrPre">当前值</param>
        public EditDisOrPreViewModel(string txtshow, VchTypes orderType, bool isEnable, string txtDicOrPre, Action<string> callback)
        {
            TxtShow = txtshow;
            IsTxtEnable = isEnable;
            txtDisOrPre = txtDicOrPre;
            this.callback = callback;
            BackArgCommand = new RelayCommand<object>(args =>
            {
                if (!string.IsNullOrEmpty(TxtDisOrPre))
                {
                    // Backspace removes the last character; on empty text it does nothing.
                    TxtDisOrPre = TxtDisOrPre.Substring(0, TxtDisOrPre.Length - 1);
                }
            });
            OperateCommand = new RelayCommand<object>(args =>
            {
                string text = textDisOrPre.Text;
                // Selected text is removed first, so a key press replaces the selection the way
                // typing over it would.
                if (!string.IsNullOrEmpty(textDisOrPre.SelectedText))
                {
                    text = text.Remove(textDisOrPre.SelectionStart, textDisOrPre.SelectionLength);
                }
                text += (args ?? "").ToString();
                // An edit that breaks the pattern, such as a fifth decimal or a second point, is
                // dropped and the old text stays.
                if (IsNumberString(text))
                {
                    TxtDisOrPre = text;
                }
                textDisOrPre.Focus();
                // The caret moves to the end so that the next key appends.
                textDisOrPre.SelectionStart = textDisOrPre.Text.Length;
            });
            CancelArgCommand = new RelayCommand<object>(args => DoClose());
            ConfrimArgCommand = new RelayCommand<object>(args => Confirm());
        }

        public RelayCommand<object> BackArgCommand { get; private set; }
        public RelayCommand<object> OperateCommand { get; private set; }
        public RelayCommand<object> CancelArgCommand { get; private set; }
        public RelayCommand<object> ConfrimArgCommand { get; private set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string TxtShow { get; private set; }

        /// <summary>
        /// 有权限时才能输入
        /// </summary>
        public bool IsTxtEnable { get; private set; }

        /// <summary>
        /// 输入的折扣或优惠金额
        /// </summary>
        public string TxtDisOrPre { get { return txtDisOrPre; } set { txtDisOrPre = value; RaisePropertyChanged("TxtDisOrPre"); } }

        /// <summary>
        /// 非负数字，最多四位小数
        /// </summary>
        public bool IsNumberString(string num)
        {
            // Accepts "12", "0.5", "3." and "1.2345"; rejects "", ".5", "-1" and "1.23456".
            return Regex.IsMatch(num ?? "", @"^\d+(\.\d{0,4})?$");
        }

        /// <summary>
        /// 折扣须在 0 到 1 之间；优惠金额由回调检查
        /// </summary>
        private void Confirm()
        {
            if (!IsTxtEnable)
            {
                TipMessageManager.ShowMessage("没有" + TxtShow + "的权限");
                return;
            }
            // Blank input is confirmed as "0", which then fails the range check when the dialog is
            // used for a discount.
            string value = string.IsNullOrWhiteSpace(TxtDisOrPre) ? "0" : TxtDisOrPre;
            decimal number;
            // A discount must lie in (0, 1]: 0.85 passes, while 0 and 1.2 fail. An amount only
            // needs to parse.
            if (!decimal.TryParse(value, out number) || (TxtShow == "整单折扣" && (number <= 0 || number > 1)))
            {
                TipMessageManager.ShowMessage(TxtShow == "整单折扣" ? "折扣必须大于0且不大于1" : "请输入正确的金额");
                return;
            }
            // The callback receives the text as entered, not the parsed number.
            callback(value);
            DoClose();
        }
    }
}
