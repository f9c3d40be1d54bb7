/*
 * Drives an on-screen number pad bound to one text box. Keys append characters only while the text
 * stays a number, backspace trims the last character, and confirm hands the text to the callback
 * and closes the top popup. txtNumber must be assigned after construction and before any command
 * runs, since every command reads or writes it directly.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    /// <summary>
    /// 数字键盘：输入数字，确认后把数字交给回调
    /// </summary>
    public class CalcAppViewModel : ViewModelBase
    {
        public TextBox txtNumber = null;
        private readonly Action<object> callback;

        /// <summary>
        /// 数字类型（例如数量、单价），显示为标题
        /// </summary>
        public string NumType { get; private set; }

        /// <summary>
        /// 按键输入一个字符
        /// </summary>
        public RelayCommand<object> OperateCommand { get; private set; }
        /// <summary>
        /// 退格
        /// </summary>
        public RelayCommand<object> BackArgCommand { get; private set; }
        /// <summary>
        /// 确认
        /// </summary>
        public RelayCommand<object> ConfrimArgCommand { get; private set; }

        public CalcAppViewModel(string numberType, Action<object> callback)
        {
            NumType = numberType;
            this.callback = callback;
            OperateCommand = new RelayCommand<object>(arg =>
            {
                // The whole candidate text is tested, not just the key: with "1.2", pressing "."
                // gives "1.2." which fails and is dropped, while "5" gives "1.25" and is kept.
                if (IsNumberString(txtNumber.Text + arg))
                    txtNumber.Text += arg;
            });
            BackArgCommand = new RelayCommand<object>(arg =>
            {
                if (txtNumber.Text.Length > 0)
                    txtNumber.Text = txtNumber.Text.Substring(0, txtNumber.Text.Length - 1);
                // The caret moves to the end even when the text is already empty.
                txtNumber.CaretIndex = txtNumber.Text.Length;
            });
            ConfrimArgCommand = new RelayCommand<object>(arg =>
            {
                if (this.callback != null)
                    this.callback(txtNumber.Text);
                // Closes whatever popup is last on the stack, so the keypad itself must be the
                // most recent popup.
                PopWindowHelperNew.CloseLastWindow();
            });
        }

        /// <summary>
        /// 空串或数字（可带一个小数点）
        /// </summary>
        public bool IsNumberString(string number)
        {
            // Matches digits with at most one point, and the empty string and a lone "." also
            // match, so confirm may pass either.
            return Regex.IsMatch(number, @"^\d*\.?\d*$");
        }
    }
}
