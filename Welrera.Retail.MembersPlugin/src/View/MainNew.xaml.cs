/*
 * Code-behind for the newer member form, which wires a UserAddViewModel to the name and password
 * boxes and caches all controls for focus jumps. Numeric boxes reject keys other than digits and
 * one decimal point, revert text that stops parsing as a double, and keep at most three decimals.
 * Enter is driven by Tag and TabIndex: Tag 4 saves through SaveCommand, and otherwise focus moves
 * to the next element in tab order, with Tag 1 skipping ahead two tab stops. Editing the validity
 * field recomputes the displayed end date.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// Main.xaml 的交互逻辑
    /// </summary>
    public partial class MainNew : UserControl
    {
        //缓存标记控件
        List<Control> tagControls;
        /// <summary>
        /// Kept as a field so TextBox_TextChanged can read effectiveDateNumber without going
        /// through DataContext.
        /// </summary>
        UserAddViewModel userAddViewModel;

        public object Loge { get; private set; }

        public MainNew(CustomerEntity entity, Action<bool> action)
        {
            InitializeComponent();
            userAddViewModel = new UserAddViewModel(entity, action);
            userAddViewModel.txtName = txtName;
            userAddViewModel.txtPass = txtPass;
            this.DataContext = userAddViewModel;
            // Unlike Main, this list holds every Control in mainGrid's tree, tagged or not, and is
            // searched by TabIndex.
            tagControls = GetChildObjectsByTag<Control>(mainGrid, typeof(Control));
        }

        private void Main_OnLoaded(object sender, RoutedEventArgs e)
        {
            txtName.Focus();
            txtName.SelectionStart = txtName.Text.Length;
        }

        private void TextBox_TextChanged4(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            SetTextChange(sender, e);
            var index = tb.Text.IndexOf('.');
            if (index >= 0)
            {
                // Three decimals here: "2.5678" gives a length of 4, so one character is cut,
                // leaving "2.567".
                var length = tb.Text.Length - index - 1;
                if (length > 3)
                {
                    this.SetTextAndSelection(tb.Text.Substring(0, tb.Text.Length - (length - 3)), tb);
                }
            }
        }
        private void SetTextChange(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, change[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
            if (string.IsNullOrWhiteSpace(tb.Text))
            {
                tb.Text = "";
            }
        }

        private void SetTextAndSelection(string text, TextBox textbox)
        {
            var length = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = length;
        }
        private void InputText_OnKeyDownPoints(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Decimal || e.Key.ToString() == "Tab"))
            {
                if (tb.Text.Contains(".") && e.Key == Key.Decimal)
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else if ((((e.Key >= Key.D0 && e.Key <= Key.D9) || e.Key == Key.OemPeriod) && !(e.KeyboardDevice.Modifiers == ModifierKeys.Shift)))
            {
                if (tb.Text.Contains(".") && e.Key == Key.OemPeriod)
                {
                    e.Handled = true;
                    return;
                }
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }

            // After filtering, the same event goes on to the Enter handling, so Return still
            // reaches InputText_OnKeyDown even though the else branch marked it handled.
            InputText_OnKeyDown(sender, e);
        }
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void InputText_OnKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key != Key.Return)
                return;

            var focusobj = Keyboard.FocusedElement;
            int tabIndex = 0;
            if (focusobj != null)
            {
                // TabIndex of the focused control, used only to find the jump target for Tag 1.
                tabIndex = Convert.ToInt16((focusobj as Control).TabIndex.ToString());
            }

            Control itmControl = focusobj as Control;

            // The focused control's Tag decides the action and must convert to a 16-bit integer.
            Int16 tag = Convert.ToInt16((focusobj as Control).Tag);
            if (tag == 4)
            {
                //保存
                var viewmodel = this.DataContext as UserAddViewModel;
                viewmodel.SaveCommand.Execute(null);
            }
            else
            {
                if (sender is TextBox && string.IsNullOrEmpty(((TextBox)sender).Text))
                    return;

                UIElement UIE = e.OriginalSource as UIElement;

                // Marked handled before moving focus so the Enter press does not bubble further up
                // the tree.
                e.Handled = true;
                UIE.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                // For Tag 1, focus then goes to TabIndex + 2, e.g. from 3 to 5, overriding the
                // plain move to the next stop.
                if (tag == 1)
                {
                    var pricecontrol = tagControls.Find(x => x.TabIndex == tabIndex + 2);
                    if (pricecontrol != null)
                    {
                        pricecontrol.Focus();
                    }
                }

            }

        }

        /// <summary>
        /// Depth-first walk of the visual tree that returns every T found, parents before
        /// descendants; Tag is not checked here.
        /// </summary>
        public List<T> GetChildObjectsByTag<T>(DependencyObject obj, Type typename) where T : Control
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();


            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjectsByTag<T>(child, typename));
            }
            return childList;

        }

        private void Combox_OnKeyDown(object sender, KeyEventArgs e)
        {
            // With no member level chosen, Enter opens the drop-down; otherwise the key goes on to
            // the Enter handling.
            if (cboUserLevel.SelectedItem == null)
            {
                cboUserLevel.IsDropDownOpen = true;
            }
            else
                InputText_OnKeyDown(sender, e);
        }

        /// <summary>
        ///设置可用天数后自动计算时间
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Adds effectiveDateNumber × 365 days to today, so a value of 2 shows the date 730
                // days ahead; exceptions, such as a date beyond DateTime's range, are logged
                // instead of thrown.
                endTime.Text = DateTime.Now.AddDays(userAddViewModel.effectiveDateNumber * 365).ToShortDateString();
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("将可用天数转换成时间出错:" + userAddViewModel.effectiveDateNumber, ex);
            }
        }

    }
}
