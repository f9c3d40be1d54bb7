/*
 * A selector window for payment types. The view model built from the caller's callback holds the
 * list (AtypeList) and the current selection. This code-behind only turns keys into focus changes,
 * selection moves and AddPayment calls. Key down handles F1 (search box), F2 (first cell of the
 * selected row) and Escape (close). Key up handles Up and Down navigation and forwards any other
 * key as a shortcut.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PaymentTypeSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentTypeSelectorNew : BaseSelectorWindow
    {
        PaymentTypeSelectorViewModel viewModel = null;

        public PaymentTypeSelectorNew(Action<PaymentShowEntity> callback)
        {
            InitializeComponent();
            viewModel = new PaymentTypeSelectorViewModel(callback);
            this.DataContext = viewModel;
        }

        #region 绑定快捷键
        /// <summary>
        /// Declared with new, so it hides the base class's member of the same name rather than
        /// overriding it.
        /// </summary>
        public new void Base_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                UserControl uc = sender as UserControl;
                if (uc == null || uc.FindName("SearchTextBox") == null)
                    return;
                TextBox txt = uc.FindName("SearchTextBox") as TextBox;
                if (txt != null)
                    txt.Focus();

            }
            else if (e.Key == Key.F2)
            {
                UserControl uc = sender as UserControl;
                if (uc == null)
                    return;
                DataGrid dataGrid = uc.FindName("dataGrid") as DataGrid;
                if (dataGrid == null)
                    return;
                // When nothing is selected, SelectedIndex is -1, ContainerFromIndex returns null,
                // and the method returns without moving focus.
                DataGridRow rows = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
                if (rows == null)
                    return;
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(rows);
                if (presenter == null)
                    return;
                DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                if (cell != null)
                    cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                PaymentTypeSelectorViewModel ptviewmodel = base.DataContext as PaymentTypeSelectorViewModel;
                if (ptviewmodel == null)
                    return;
                ptviewmodel.DoThisClose();
            }
        }

        private void Ptypes_OnKeyUp(object sender, KeyEventArgs e)
        {
            // F1 and F2 are acted on during key down, so key up returns early for them instead of
            // letting them reach the shortcut branch at the end.
            if (e.Key == Key.F1)
            {
                return;
            }
            if (e.Key == Key.F2)
            {
                return;
            }
            else if (e.Key == Key.Up)
            {
                // The selection only moves when SetFocus returns true.
                if (!SetFocus(sender))
                    return;
                var objvm = this.DataContext as PaymentTypeSelectorViewModel;
                if (objvm == null || objvm.AtypeList == null || objvm.AtypeList.Count == 0)
                    return;
                var billCount = objvm.AtypeList.Count;
                // With no selection, Up starts at the last payment type. At the first entry the
                // selection stays put, with no wrap-around.
                if (objvm.SelectItem == null)
                {
                    objvm.SelectItem = objvm.AtypeList[billCount - 1];

                }
                else
                {
                    var selectbill = objvm.AtypeList.IndexOf(objvm.SelectItem);
                    if (selectbill == 0)
                    {
                        return;
                    }
                    else
                    {
                        objvm.SelectItem = objvm.AtypeList[selectbill - 1];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender))
                    return;
                var objvm = this.DataContext as PaymentTypeSelectorViewModel;
                if (objvm == null || objvm.AtypeList == null || objvm.AtypeList.Count == 0)
                    return;
                var billCount = objvm.AtypeList.Count;
                // With no selection, Down starts at the first entry. The last entry stays
                // selected, e.g. with 4 entries index 3 is final.
                if (objvm.SelectItem == null)
                {
                    objvm.SelectItem = objvm.AtypeList[0];
                }
                else
                {
                    var selectbill = objvm.AtypeList.IndexOf(objvm.SelectItem);
                    if (selectbill == billCount - 1)
                    {
                        return;
                    }
                    else
                    {
                        objvm.SelectItem = objvm.AtypeList[selectbill + 1];
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(e.Key.ToString()))
            {
                // Top-row and numpad digits typed into the focused search box are left to the text
                // box. Any other key, or a digit while focus is elsewhere, becomes a shortcut
                // string.
                if (this.SearchTextBox.IsFocused && ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
                {
                    return;
                }
                var objvm = this.DataContext as PaymentTypeSelectorViewModel;
                if (objvm == null)
                    return;
                // The key name is prefixed with "Control" before it goes to AddPayment, e.g.
                // NumPad3 gives "ControlNumPad3".
                objvm.AddPayment("Control" + e.Key.ToString());
            }
        }
        #endregion
        private void dataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Clicking a header to sort moves keyboard focus onto the grid.
            dataGrid.Focus();
        }
    }

}
