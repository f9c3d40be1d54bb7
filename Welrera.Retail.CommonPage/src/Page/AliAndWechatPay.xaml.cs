/*
 * Code-behind for the payment-code entry panel. The constructor builds an
 * AliAndWechatPayViewModel, hands it the amount and payment-code text boxes and two buttons, and
 * makes it the DataContext. On load it focuses the payment-code box. If a code was passed in, it
 * then runs the view model's pay command on the UI thread by way of a short background thread. The
 * key and text handlers keep an attached text box to a number with at most two decimals, F1, F2
 * and Tab act as keyboard shortcuts, and unloading runs the optional close callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.CommonPage.ViewModel;
using System.Threading;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.F2fPay;

namespace Welrera.Retail.CommonPage.Page
{
    public partial class AliAndWechatPay : UserControl
    {
        AliAndWechatPayViewModel viewModel;
        /// <summary>
        /// Payment code supplied by the caller; when it is non-empty, ExecutePay submits it
        /// automatically after the control loads.
        /// </summary>
        string PayCode = null;
        private Action OnClose;

        private Thread PayThread;//支付线程

        public delegate void MyDelegate();// 定义一个名为MyDelegate的委托

        public AliAndWechatPay(string payName, OrderPayEntity payEntity, string payCode,bool isNewOrder, Action<OrderPayEntity> callback, Action closeCallback = null)
        {
            // InitializeComponent has to run first, because the named controls handed to the view
            // model below are created by it.
            InitializeComponent();

            PayCode = payCode;
            viewModel = new AliAndWechatPayViewModel(payName, payEntity,payCode,callback, this, isNewOrder);

            viewModel.txtTotal = txtInputTotal;
            viewModel.txtNumber = txtPayNumber;
            viewModel.inputBtn = btnInput;//设置实付控件和微信支付控件
            viewModel.checkBtn = btnCheck;
            this.DataContext = viewModel;
            OnClose = closeCallback;
        }
        /// <summary>
        /// Filters keys before they reach the text box: setting Handled to true drops the key,
        /// while false or leaving it unset lets it through.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys at or below Escape in the Key enum, which include Back, Tab and Enter, pass
            // through untouched.
            if (e.Key <= Key.Escape)
            {
                return;
            }
            if (e.Key >= Key.D0 && e.Key <= Key.D9)
            {
                // Shift with a top-row digit would type a symbol, so that key is dropped;
                // unshifted digits pass.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
                {
                    e.Handled = true;
                }
            }
            else if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key == Key.Decimal || e.Key.ToString() == "Tab")
            {
                TextBox textbox = sender as TextBox;
                // A numeric-keypad decimal point is refused when the text already holds a dot, so
                // only one separator can be typed.
                if (textbox.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key == Key.OemPeriod) && e.KeyboardDevice.Modifiers != ModifierKeys.Shift)
            {
                TextBox textbox = sender as TextBox;
                // The same rule applies to the main-keyboard period key: a second dot is refused.
                if (textbox.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else
            {
                // Every other key, such as a letter, is swallowed.
                e.Handled = true;
            }
        }

        //不换输入法 + 点号后面推过来的数字会填到中间
        private void TextBox_TextChanged2(object sender, TextChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;

            // SetTextChange runs first, so a non-numeric insertion is undone before the decimal
            // places are counted.
            SetTextChange(sender, e);
            int dotIndex = textbox.Text.IndexOf('.');
            if (dotIndex >= 0)
            {
                // Counts the digits after the dot and cuts any beyond two from the end. Example:
                // "12.345" has its dot at index 2, so length is 6-2-1 = 3 and one character is
                // removed, giving "12.34" with the caret at the end.
                int length = textbox.Text.Length - dotIndex - 1;
                if (length > 2)
                {
                    SetTextAndSelection(textbox.Text.Substring(0, textbox.Text.Length - (length - 2)), textbox);
                }
            }
        }

        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            // Only the first change reported by the event is examined.
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);

            int offset = change[0].Offset;

            TextBox textbox = sender as TextBox;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                //判断能否转换为double类型
                if (!double.TryParse(textbox.Text, out num))
                {
                    // If the text with the insertion no longer parses as a double, the inserted
                    // characters are removed and the caret goes back to where they began. Example:
                    // typing "a" at offset 2 of "12" gives "12a", which fails to parse and becomes
                    // "12" with the caret at 2.
                    textbox.Text = textbox.Text.Remove(offset, change[0].AddedLength);
                    textbox.Select(offset, 0);
                }
            }
            // Text made only of whitespace is replaced by an empty string.
            if (string.IsNullOrWhiteSpace(textbox.Text))
            {
                textbox.Text = "";
            }
        }

        /// <summary>
        /// 设置文本内容和光标定位
        /// </summary>
        private void SetTextAndSelection(string text, TextBox textbox)
        {
            // Assigns the text, then moves the caret to the end of it.
            int post = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = post;
        }

        //窗体加载后自动执行
        private void AliAndWechatPay_OnLoaded(object sender, RoutedEventArgs e)
        {
            txtPayNumber.Focus();//设置焦点 
            MyDelegate dele = new MyDelegate(() =>
            {
                ExecutePay();
            });
            //启动支付线程
            PayThread = new Thread(() =>
            {
                // Dispatcher.Invoke carries ExecutePay back onto the UI thread and blocks this
                // thread until it finishes. Because it is queued from another thread, it can only
                // run after the Loaded handler has returned.
                this.Dispatcher.Invoke(dele);
            });
            // As a background thread, it does not keep the process alive on exit.
            PayThread.IsBackground = true;
            PayThread.Start();
        }
        private void ExecutePay()
        {
            // The buttons are disabled around the call. OkCommand starts its own pay thread and
            // returns, so BtnEnabled turns true again before the payment itself completes.
            viewModel.BtnEnabled = false;
            // Submits automatically only when the caller supplied a code; otherwise the user
            // enters one and presses F2.
            if (!string.IsNullOrEmpty(PayCode))
            {
                viewModel.EnterOkCommand.Execute(null);
            }
            viewModel.BtnEnabled = true;
        }
        /// <summary>
        /// 进行超时处理
        /// </summary>
        /// <param name="interval">超时时间</param>
        /// <param name="action">需处理的业务</param>
        public static void SetTimeout(double interval, Action action)
        {
            // One-shot helper: interval is in milliseconds, and the timer disables itself before
            // calling action. The action runs on a thread-pool thread, not on the UI thread.
            System.Timers.Timer timer = new System.Timers.Timer(interval);
            //执行委托
            timer.Elapsed += (object sender, System.Timers.ElapsedEventArgs e) => { timer.Enabled = false; action(); };
            timer.Enabled = true;
        }

        private void AliAndWechatPay_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                txtPayNumber.Focus();
            }
            else if (e.Key == Key.F2)
            {
                // F2 reads the view model back from DataContext and executes the same pay command
                // that ExecutePay uses; that command ignores the control passed as its argument.
                AliAndWechatPayViewModel viewModel = DataContext as AliAndWechatPayViewModel;
                if (viewModel == null) return;
                viewModel.EnterOkCommand.Execute(this);
            }

        }

        private void AliAndWechatPay_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                // Tab from the cancel button wraps focus back to the payment-code box, and Handled
                // stops the default tab navigation.
                if (btnCancel.IsFocused == true)
                {
                    txtPayNumber.Focus();
                    e.Handled = true;
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Runs the close callback, if one was given, each time the control is unloaded.
            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
