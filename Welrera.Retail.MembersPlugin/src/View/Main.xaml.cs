/*
 * Code-behind for a member add/edit form that builds a UserAddViewModel from the given customer
 * and callback, hands it the name box, and caches every tagged control so Enter can walk the form
 * by Tag number. Numeric boxes pass through two filters. A key-down filter lets through only
 * digits and one decimal point. A text-changed filter reverts edits that no longer parse as a
 * double and trims the text to four decimals. Pressing Enter moves focus to the control whose Tag
 * is one higher, and past the last tag runs the view model's SaveCommand.
 */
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
    public partial class Main : UserControl
    {
        //缓存标记控件
        List<Control> tagControls;
        public Main(CustomerEntity entity,Action<bool> action)
        {
            InitializeComponent();
            var viewModel = new UserAddViewModel(entity,action);
            viewModel.txtName = txtName;
            this.DataContext = viewModel;
            // Must run after InitializeComponent so mainGrid and its children exist; controls
            // added to the tree later are not in the cache.
            tagControls = GetChildObjectsByTag<Control>(mainGrid, typeof(Control));
        }

        private void Main_OnLoaded(object sender, RoutedEventArgs e)
        {
            txtName.Focus();
            // Places the caret after any existing text, such as an edited customer's name, rather
            // than at the start.
            txtName.SelectionStart = txtName.Text.Length;
        }

        private void TextBox_TextChanged4(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            SetTextChange(sender, e);
            var index = tb.Text.IndexOf('.');
            if (index >= 0)
            {
                // Counts the digits after the point: for "1.23456" index is 1 and length is 7 - 1
                // - 1 = 5, so one character is cut, giving "1.2345" with the caret at the end.
                var length = tb.Text.Length - index - 1;
                if (length > 4)
                {
                    this.SetTextAndSelection(tb.Text.Substring(0, tb.Text.Length - (length - 4)), tb);
                }
            }
        }

        private void SetTextChange(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            // Only the first change in the event is examined.
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                // The whole text must parse as a double after the insert; if it does not, the
                // inserted characters are removed at their offset and the caret is put back there,
                // e.g. typing "a" into "12" at offset 2 gives "12a", which fails and is restored
                // to "12".
                if (!Double.TryParse(tb.Text, out num))
                {
                    tb.Text = tb.Text.Remove(offset, change[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
            // Whitespace-only text is cleared to empty.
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
            // Numpad digits, the numpad decimal key and Tab are let through; a second decimal
            // point is blocked when the text already holds one.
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
                // Every other key, Return included, is swallowed here, but the method still goes
                // on to the Enter navigation below.
                e.Handled = true;
            }


            if (e.Key != Key.Return)
                return;

            // The current position is read from the focused control's Tag, which must hold a
            // number; the next stop is the cached control tagged tabindex + 1.
            var focusobj = Keyboard.FocusedElement;
            var tabindex = 0;
            if (focusobj != null)
            {
                tabindex = Convert.ToInt16(((System.Windows.Controls.Control)focusobj).Tag.ToString());
            }
            // An empty box keeps focus on Enter.
            if (sender is TextBox && string.IsNullOrEmpty(((TextBox)sender).Text))
                return;
            // Each cached control passed over without a match is checked: a Tag of "5", or of "4"
            // while Points is disabled, runs SaveCommand, which covers the last field where no
            // next tag exists.
            foreach (var contro in tagControls)
            {
                if (tabindex + 1 == Convert.ToInt16(contro.Tag))
                {
                    var textbox = contro as TextBox;
                    if (textbox != null)
                    {
                        textbox.SelectionStart = textbox.Text.Length;
                        textbox.Focus();
                    }
                    var comobox = contro as ComboBox;
                    if (comobox != null)
                    {
                        comobox.Focus();
                    }
                    break;
                }
                else
                {
                    //如果数据都填充完毕，按下回车
                    if (contro.Tag.Equals("5"))
                    {
                        var viewmodel = this.DataContext as UserAddViewModel;
                        viewmodel.SaveCommand.Execute(null);
                    }
                    if (contro.Tag.Equals("4") && (!Points.IsEnabled))
                    {
                        var viewmodel = this.DataContext as UserAddViewModel;
                        viewmodel.SaveCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Same Enter navigation as the points handler but without key filtering; keys other than
        /// Return are left untouched.
        /// </summary>
        private void InputText_OnKeyDown(object sender, KeyEventArgs e)
        {

            if (e.Key != Key.Return)
                return;

            var focusobj = Keyboard.FocusedElement;
            var tabindex = 0;
            if (focusobj != null)
            {
                tabindex = Convert.ToInt16(((System.Windows.Controls.Control)focusobj).Tag.ToString());
            }
            if (sender is TextBox && string.IsNullOrEmpty(((TextBox)sender).Text))
                return;
            foreach (var contro in tagControls)
            {
                if (tabindex + 1 == Convert.ToInt16(contro.Tag))
                {
                    var textbox = contro as TextBox;
                    if (textbox != null)
                    {
                        textbox.SelectionStart = textbox.Text.Length;
                        textbox.Focus();
                    }
                    var comobox = contro as ComboBox;
                    if (comobox != null)
                    {
                        comobox.Focus();
                    }
                    break;
                }
                else
                {
                    //如果数据都填充完毕，按下回车
                    if (contro.Tag.Equals("5"))
                    {
                        var viewmodel = this.DataContext as UserAddViewModel;
                        viewmodel.SaveCommand.Execute(null);
                    }
                    if (contro.Tag.Equals("4") && (!Points.IsEnabled))
                    {
                        var viewmodel = this.DataContext as UserAddViewModel;
                        viewmodel.SaveCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive depth-first walk of the visual tree under obj, returning every T that has a
        /// Tag, with each parent listed before its descendants.
        /// </summary>
        public List<T> GetChildObjectsByTag<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();


            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && ((T)child).Tag != null)
                {
                    childList.Add((T)child);
                }
                childList.AddRange(GetChildObjectsByTag<T>(child, typename));
            }
            return childList;

        }

        private void Combox_OnKeyDown(object sender, KeyEventArgs e)
        {
            // With no member level chosen, Enter opens the drop-down instead of moving on; once a
            // level is selected the key goes through the shared Enter navigation.
            if (cboUserLevel.SelectedItem == null)
            {
                cboUserLevel.IsDropDownOpen = true;
            }
            else
                InputText_OnKeyDown(sender, e);
        }

        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {

        }


    }
}
