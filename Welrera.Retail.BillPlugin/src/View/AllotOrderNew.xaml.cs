/*
 * Hosts the allot-order list screen: the constructor builds an AllotOrderViewModel, gives it the
 * date pickers and the order-number box, and makes it the data context. Loading checks the server
 * connection before putting focus in the order-number box. F2 and F3 open the plan window through
 * one view-model command with different mode strings. While the order-number box has focus, Up and
 * Down step the grid's selected order: SetFocus enters the grid, and SetTextBoxFocus returns focus
 * to the box. The column-setting handler opens a column selector for the grid and refocuses the
 * order-number box when it closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common.Message;
using System.Windows.Controls.Primitives;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// AllotOrderNew.xaml 的交互逻辑
    /// </summary>
    public partial class AllotOrderNew : UserControl
    {
        /// <summary>
        /// View model shared by the constructor and the bindings; the key handlers read it back
        /// through DataContext, not through this field.
        /// </summary>
        private AllotOrderViewModel model = null;
        public AllotOrderNew()
		{
            model = new AllotOrderViewModel();
			InitializeComponent();
            // These assignments come after InitializeComponent because the named controls such as
            // startTime are only set once the markup has been loaded.
            model.startDatePicker = startTime;
            model.endDatePicker = endTime;
            model.txtOrderNumber = txtOrderNumber;

			this.DataContext = model;
		}

        #region 注册事件

        /// <summary>
        /// Preview key events tunnel down from this control, so F2 and F3 work whichever child has
        /// focus; each passes its own mode string to the same command.
        /// </summary>
        private void AllotOrder_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
            {
                AllotOrderViewModel model = this.DataContext as AllotOrderViewModel;
                model.OpenAllotPlanWindow.Execute("OpenAllot");
            }
            else if (e.Key == Key.F2)
            {
                AllotOrderViewModel model = this.DataContext as AllotOrderViewModel;
                model.OpenAllotPlanWindow.Execute("NewAllot");
            }
        }

        private void AllotOrder_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a server connection a message is shown and the focus step is skipped; the
            // screen itself stays open.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("调拨管理在离线情况下不能使用！");
                return;
            }
            txtOrderNumber.Focus();
        }

        /// <summary>
        /// 光标定位到订单号，上下方向键查找订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllotOrder_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                SetTextBoxFocus(sender, "txtOrderNumber");
            }
            else if (e.Key == Key.Up)
            {
                // SetFocus returns true only when it has just moved focus onto the first cell of
                // the selected row; if the grid already has focus or nothing is selected, the key
                // is left to the grid.
                if (!SetFocus(sender))
                {
                    return;
                }
                AllotOrderViewModel model = this.DataContext as AllotOrderViewModel;
                if (model != null && model.AllotOrderList != null &&
                    model.AllotOrderList.Count != 0)
                {
                    int Count = model.AllotOrderList.Count;

                    // With no selected order, Up starts from the last order and Down from the
                    // first.
                    if (model.AllotOrderSelectedItem == null)
                    {
                        model.AllotOrderSelectedItem = model.AllotOrderList[Count - 1];
                    }
                    else
                    {
                        int index =
                           model.AllotOrderList.IndexOf(model.AllotOrderSelectedItem);

                        // At the top of the list, or when the selected item is no longer in the
                        // list, the selection stays and focus goes back to the order-number box.
                        // Example: with three orders and index 1 selected, Up selects index 0; a
                        // further Up stays at 0.
                        if (index == 0 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtOrderNumber");
                            return;
                        }
                        model.AllotOrderSelectedItem = model.AllotOrderList[index - 1];
                        // Focus goes back to the text box after each move, so the user can keep
                        // pressing arrows or typing while the grid selection follows.
                        SetTextBoxFocus(sender, "txtOrderNumber");
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender))
                {
                    return;
                }
                AllotOrderViewModel model = this.DataContext as AllotOrderViewModel;
                if (model != null && model.AllotOrderList != null && model.AllotOrderList.Count != 0)
                {
                    int Count = model.AllotOrderList.Count;

                    if (model.AllotOrderSelectedItem == null)
                    {
                        model.AllotOrderSelectedItem = model.AllotOrderList[0];
                    }
                    else
                    {
                        int index =
                           model.AllotOrderList.IndexOf(model.AllotOrderSelectedItem);

                        // Mirror of the Up case: the last order, at index Count - 1, is where the
                        // selection stops; with three orders that is index 2.
                        if (index == Count - 1 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtOrderNumber");
                            return;
                        }
                        model.AllotOrderSelectedItem = model.AllotOrderList[index + 1];
                        SetTextBoxFocus(sender, "txtOrderNumber");
                    }
                }
            }
        }         

        /// <summary>
        /// Looks the name up in the namescope of the control that raised the event; nothing happens
        /// if the sender is not a UserControl or the named element is not a TextBox.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            UserControl userControl = sender as UserControl;
            if (userControl == null || userControl.FindName(txtboxName) == null) return;

            TextBox textbox = userControl.FindName(txtboxName) as TextBox;
            if (textbox != null)
                textbox.Focus();

        }

        /// <summary>
        /// 光标定位到表格
        /// </summary>
        protected bool SetFocus(object sender)
        {
            UserControl uc = sender as UserControl;
            if (uc == null)
                return false;
            DataGrid dataGrid = uc.FindName("allotOrderDataGrid") as DataGrid;
            // Returns false when the grid is missing, already focused or has no selected row.
            if (dataGrid == null
                || dataGrid.IsFocused
                || dataGrid.SelectedIndex == -1)
                return false;

            // ContainerFromIndex returns null when no container has been generated for that row,
            // for example one scrolled out of a virtualized grid, hence the check that follows.
            DataGridRow row = (DataGridRow)dataGrid.
                ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (row == null)
                return false;
            DataGridCellsPresenter presenter =
                GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
                return false;
            DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0)
                as DataGridCell;
            if (cell != null)
            {
                // A first cell that already has focus counts as failure, so the handler does not
                // move the selection; when the row has no first cell the method still returns
                // true.
                if (cell.IsFocused)
                {
                    return false;
                }
                cell.Focus();
            }
            return true;
        }

        /// <summary>
        /// Depth-first search: each child is tested, then its own subtree, before the next sibling,
        /// so the first match in that order wins; the parent itself is not tested, and default(T),
        /// which is null, comes back when nothing matches.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        #endregion

        /// <summary>
        /// 列设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderDetailGridHeaderSetting(object sender, RoutedEventArgs e)
        {
            var theGrid = allotOrderDataGrid;
            if (theGrid is null)
                return;

            var columnColle = theGrid.Columns;
            // The grid's Tag text is the key under which the column selector keeps this grid's
            // column settings.
            var gridKeyName = theGrid.Tag.ToString();
            var columnSelector = new Common.Controls.ColumnSelector(gridKeyName, columnColle, delegate(Entity.ColumnSettingEntity arg)
            {
            });
            // Opens the selector in a 500 by 400 window; the close callback puts focus back in the
            // order-number box whatever the result.
            Common.Helper.PopWindowHelperNew.PopWindow(columnSelector, 500, 400, "列配置", delegate(bool arg)
            {
                txtOrderNumber.Focus();
            });
        }
	}
}
