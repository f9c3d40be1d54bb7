/*
 * Payment-type picker window that is driven mostly by keys. The constructor wraps the caller's
 * callback in a PaymentTypeSelectorViewModel and makes it the DataContext, and every handler
 * fetches the view model from DataContext again. Key down handles three keys: F1 focuses the
 * search box; F2 focuses the txtPtypeProperty box if present, otherwise the first cell of the
 * selected grid row; Escape closes through the view model. Key up moves SelectItem through
 * AtypeList with Up and Down, stopping at either end. Other keys are forwarded to AddPayment,
 * except digits typed into the search box.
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
    /// PaymentTypeSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentTypeSelectorNew : BaseSelectorWindow
    {
        PaymentTypeSelectorViewModel viewModel;

        public PaymentTypeSelectorNew(Action<PaymentShowEntity> callback)
        {
            InitializeComponent();
            viewModel = new PaymentTypeSelectorViewModel(callback);
            this.DataContext = viewModel;
        }

        public void Base_OnKeyDown(object sender, KeyEventArgs e)
        {
            // F1 focuses the search box found by name on the sending UserControl; any other sender
            // is ignored.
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

                // F2 first tries the txtPtypeProperty box. If it exists as a TextBox, its text is
                // selected and focused, and the grid is left alone.
                if (ctrl.FindName("txtPtypeProperty") != null)
                {
                    var textEditor = ctrl.FindName("txtPtypeProperty") as TextBox;
                    if (textEditor != null)
                    {
                        textEditor.SelectAll();
                        textEditor.Focus();
                        return;
                    }
                }

                var dg = ctrl.FindName("dataGrid") as DataGrid;
                if (dg == null)
                    return;

                // A null container, for example when SelectedIndex is -1 or the row is not
                // generated, ends the F2 handling without moving focus.
                var rowContainer = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(dg.SelectedIndex);
                if (rowContainer == null)
                    return;
                var child = GetVisualChild<DataGridCellsPresenter>(rowContainer);
                if (child == null)
                    return;
                // Only column 0 of the selected row receives focus.
                var cell = (child.ItemContainerGenerator.ContainerFromIndex(0)) as DataGridCell;
                if (cell != null)
                    cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                // Escape closes through the view model taken from the current DataContext, not
                // through the field set in the constructor.
                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null)
                    return;
                viewModel.DoThisClose();
            }
        }

        private void Ptypes_OnKeyUp(object sender, KeyEventArgs e)
        {
            // F1 and F2 were already handled on key down; without these returns their key-up would
            // reach AddPayment as "ControlF1" or "ControlF2".
            if (e.Key == Key.F1)
                return;
            if (e.Key == Key.F2)
                return;
            if (e.Key == Key.Up)//上
            {
                // The selection moves only when the base SetFocus call for the sender returns
                // true.
                if (!SetFocus(sender))
                    return;
                var viewModel = this.DataContext as PaymentTypeSelectorViewModel;
                if (viewModel == null
                    || viewModel.AtypeList == null
                    || viewModel.AtypeList.Count == 0)
                    return;
                var total = viewModel.AtypeList.Count;
                // With no selection, Up picks the last item. At index 0 it does nothing. An index
                // of -1 (selection missing from the list) also picks the last item. For 5 items
                // with index 3 selected, Up picks index 2.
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
                // With no selection, Down picks item 0. At the last index it does nothing. For 4
                // items with index 3 selected, the selection stays. A missing selection gives -1 +
                // 1, which is item 0.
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
                // While the search box has focus, top-row and number-pad digits stay there as
                // search text instead of being sent to AddPayment.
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
            // Sorting a column puts keyboard focus back on the grid.
            dataGrid.Focus();
        }
    }
}
