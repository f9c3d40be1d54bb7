/*
 * Keyboard-driven window for choosing a payment type. The constructor builds a
 * PaymentTypeSelectorViewModel around the caller's callback and sets it as DataContext, and the
 * key handlers read that DataContext again on each key. On key down, F1 focuses the search box, F2
 * focuses the first cell of the selected grid row, and Escape asks the view model to close. On key
 * up, Up and Down step SelectItem through AtypeList without wrapping. Any other key goes to
 * AddPayment as "Control" plus the key name, except digits typed into the search box.
 */
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// PaymentTypeSelector.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentTypeSelector : BaseSelectorWindow
    {
        PaymentTypeSelectorViewModel viewModel;

        public PaymentTypeSelector(Action<PaymentShowEntity> callback)
        {
            InitializeComponent();
            viewModel = new PaymentTypeSelectorViewModel(callback);
            this.DataContext = viewModel;
        }

        public void Base_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Controls are looked up by name on the sending UserControl, so this branch does
            // nothing if the sender is anything else.
            if (e.Key == Key.F1)
            {
                var ctrl = sender as UserControl;
                if (ctrl == null || ctrl.FindName("SearchTextBox") == null)
                    return;
                var textBoxSearch = ctrl.FindName("SearchTextBox") as TextBox;
                if (textBoxSearch != null)
                    textBoxSearch.Focus();
            }
            else if (e.Key == Key.F2)
            {
                var ctrl = sender as UserControl;
                if (ctrl == null)
                    return;
                var dg = ctrl.FindName("dataGrid") as DataGrid;
                if (dg == null)
                    return;
                // ContainerFromIndex yields null when no row container exists for the selected
                // index, for example when nothing is selected or the row has not been generated.
                // Each later step stops on null in the same way.
                var rowContainer = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(dg.SelectedIndex);
                if (rowContainer == null)
                    return;
                var child = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                if (child == null)
                    return;
                // Focus goes to the first cell (column 0) of the selected row, not to the row
                // itself.
                var cell = (child.ItemContainerGenerator.ContainerFromIndex(0)) as DataGridCell;
                if (cell != null)
                    cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null)
                    return;
                viewModel.DoThisClose();
            }
        }

        private void Ptypes_OnKeyUp(object sender, KeyEventArgs e)
        {
            // F1 and F2 are acted on in Base_OnKeyDown. Returning here keeps their key-up from
            // falling through to AddPayment below.
            if (e.Key == Key.F1)
                return;
            if (e.Key == Key.F2)
                return;
            if (e.Key == Key.Up)//上
            {
                // Navigation continues only when the base SetFocus call for the sender returns
                // true.
                if (!SetFocus(sender))
                    return;
                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null
                    || viewModel.AtypeList == null
                    || viewModel.AtypeList.Count == 0)
                    return;
                var total = viewModel.AtypeList.Count;
                // Up with no selection starts at the last item, and at index 0 the selection stays
                // put. A selection not found in the list (index -1) also jumps to the last item.
                // With 3 items and index 2 selected, Up selects index 1.
                if (viewModel.SelectItem == null)
                {
                    viewModel.SelectItem = viewModel.AtypeList[total - 1];
                }
                else
                {
                    var index = viewModel.AtypeList.IndexOf(viewModel.SelectItem);
                    if (index == 0)
                    {
                        return;
                    }
                    else
                    {
                        viewModel.SelectItem = viewModel.AtypeList[index < 0 ? total - 1 : index - 1];
                    }
                }

            }
            else if (e.Key == Key.Down)//下
            {
                if (!SetFocus(sender))
                    return;

                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null
                    || viewModel.AtypeList == null
                    || viewModel.AtypeList.Count == 0)
                    return;

                var total = viewModel.AtypeList.Count;
                // Down with no selection starts at the first item and stops at the last. A
                // selection not in the list gives index -1, so index + 1 selects item 0.
                if (viewModel.SelectItem == null)
                {
                    viewModel.SelectItem = viewModel.AtypeList[0];
                }
                else
                {
                    var index = viewModel.AtypeList.IndexOf(viewModel.SelectItem);
                    if (index == total - 1)
                    {
                        return;
                    }
                    else
                    {
                        viewModel.SelectItem = viewModel.AtypeList[index + 1];
                    }
                }
            }
            else if (!String.IsNullOrWhiteSpace(e.Key.ToString()))
            {
                // Digits from the main row or the number pad are left to the search box while it
                // has focus. Elsewhere, a key such as D1 is sent on as "ControlD1".
                if (SearchTextBox.IsFocused && (e.Key <= Key.D9 && e.Key >= Key.D0 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
                {
                    return;
                }
                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null)
                    return;
                viewModel.AddPayment("Control" + e.Key.ToString());
            }
        }

        private void dataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Sorting a column returns keyboard focus to the grid.
            dataGrid.Focus();
        }
    }
}
