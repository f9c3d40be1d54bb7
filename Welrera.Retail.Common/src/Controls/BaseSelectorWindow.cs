/*
 * Base class for DataGrid selector popups, with public handlers for grid loading, row loading,
 * text box loading and keys. The handlers find named elements ("dataGrid", "SearchTextBox",
 * "txtPtypeProperty", "btnInput") by name and move selection and keyboard focus among them. The
 * loadIndex field links grid_Load and dataGrid_LoadingRow so that the first row can be selected
 * and focused after the grid loads. GetVisualChild finds a row's cells presenter so that focus can
 * reach a concrete cell.
 */
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Common.Controls
{
    public class BaseSelectorWindow : UserControl
    {
        /// <summary>
        /// 只有一行时调用
        /// 或wpf对象初始化时调用
        /// </summary>
        private int loadIndex = 0;

        public void dataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid == null)
                return;
            // Trace: grid_Load sets -1, and a 5-item grid then has row 0 selected and the grid
            // focused, after which loadIndex ends at 1; a later 5-item load with loadIndex 1 skips
            // this block.
            if (grid.Items.Count == 1 || loadIndex == -1)
            {
                if (loadIndex == -1)
                    loadIndex = 0;
                // The container can be null if row 0 is not yet generated; then nothing is selected.
                var targetRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(0);
                if (targetRow == null)
                {
                    // If row 0 has no container yet, a pending -1 has already become 0 and now
                    // becomes 1, so the first-row selection is not retried.
                    if (loadIndex == 0)
                        loadIndex = 1;
                    return;
                }
                targetRow.IsSelected = true;
                // A single item gets no grid focus here; focus goes to the "btnInput" button only
                // when no cells presenter is found in the row.
                if (grid.Items.Count == 1)
                {
                    var curCell = GetVisualChild<DataGridCellsPresenter>(targetRow);
                    if (curCell == null)
                    {
                        SetBtnfocus(grid);
                    }
                }
                else
                {
                    grid.Focus();
                }
            }
            if (loadIndex == 0)
                loadIndex = 1;
        }

        private void SetBtnfocus(DataGrid thisComtrol)
        {
            // Only a Grid that is the DataGrid's direct parent is used to look up "btnInput"; any
            // other parent leaves focus unchanged.
            var grd = thisComtrol.Parent as Grid;
            if (grd == null)
                return;
            //focus btninput
            var btn = grd.FindName("btnInput") as Button;
            if (btn == null)
            {

            }
            else
                btn.Focus();
        }

        /// <summary>
        /// Accepts a UserControl (looked up by "dataGrid") or a DataGrid itself. Returns false when
        /// there is no grid or selection, when the row or presenter is not realized, or when the
        /// target cell already has focus. It tries cell 0, then cell 1, and returns true otherwise,
        /// even if neither cell exists.
        /// </summary>
        public static bool SetFocus(object sender)
        {
            DataGrid dg = null;
            var senderObj = sender as UserControl;
            if (senderObj == null)
            {
                dg = sender as DataGrid;
                if (dg == null)
                {
                    return false;
                }
            }
            else
            {
                dg = senderObj.FindName("dataGrid") as DataGrid;
            }
            if (dg == null)
                return false;
            if (dg.SelectedIndex == -1)
                return false;
            var row = (DataGridRow)dg.ItemContainerGenerator.ContainerFromIndex(dg.SelectedIndex);
            if (row == null)
                return false;
            var curCell = GetVisualChild<DataGridCellsPresenter>(row);
            if (curCell == null)
                return false;
            var cell = curCell.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            if (cell == null)
            {
                cell = curCell.ItemContainerGenerator.ContainerFromIndex(1) as DataGridCell;
            }
            if (cell != null)
            {
                if (cell.IsFocused)
                {
                    return false;
                }

                cell.Focus();
            }
            return true;
        }

        public void Base_OnKeyDown(object sender, KeyEventArgs e)
        {
            // F1 selects and focuses the search box and clears the grid selection; if
            // "SearchTextBox" is not found, the method returns before the selection is cleared.
            if (e.Key == Key.F1)
            {
                var senderObj = sender as UserControl;
                if (senderObj == null || senderObj.FindName("SearchTextBox") == null)
                    return;
                var menuTxt = senderObj.FindName("SearchTextBox") as TextBox;
                if (menuTxt != null)
                {
                    menuTxt.SelectAll();
                    menuTxt.Focus();
                }

                var textBox = senderObj.FindName("dataGrid") as DataGrid;
                if (textBox == null)
                {
                    return;
                }
                textBox.SelectedIndex = -1;
            }
            else if (e.Key == Key.F2)
            {
                var senderObj = sender as UserControl;
                if (senderObj == null)
                    return;
                // F2 prefers the "txtPtypeProperty" box when it exists; only without it does focus
                // go to the first cell of the selected row.
                if (senderObj.FindName("txtPtypeProperty") != null)
                {
                    var menuTxt = senderObj.FindName("txtPtypeProperty") as TextBox;
                    if (menuTxt != null)
                    {
                        menuTxt.SelectAll();
                        menuTxt.Focus();
                        return;
                    }
                }

                var dataGrid = senderObj.FindName("dataGrid") as DataGrid;
                if (dataGrid == null)
                    return;
                if (dataGrid.SelectedIndex == -1)
                    return;
                var row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
                if (row == null)
                    return;
                var curCell = GetVisualChild<DataGridCellsPresenter>(row);
                if (curCell == null)
                    return;
                var cell = curCell.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                if (cell != null)
                    cell.Focus();
            }
            else if (e.Key == Key.Escape)
            {
                PopWindowHelperNew.CloseLastWindow();
            }
            else if (e.Key == Key.Tab)
            {
                // Marking Tab handled stops the keystroke from moving focus out of the popup.
                e.Handled = true;
            }
        }

        public void txt_Load(object sender, RoutedEventArgs e)
        {
            var txt = (TextBox)sender;
            // Puts the caret after the last character with nothing selected, so typing appends to
            // the loaded text.
            txt.Select(txt.Text.Length, 0);
            txt.Focus();
        }

        public void grid_Load(object sender, RoutedEventArgs e)
        {
            // Flags a pending first-row selection for dataGrid_LoadingRow, but only if no
            // LoadingRow pass has set loadIndex to 1 yet.
            if (loadIndex == 0)
                loadIndex = -1;
            var grid = (DataGrid)sender;
            if (grid.SelectedIndex == -1)
                return;
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(grid.SelectedIndex);
            if (row == null)
                return;
            var curCell = GetVisualChild<DataGridCellsPresenter>(row);
            if (curCell == null)
                return;
            var cell = curCell.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            if (cell != null)
                cell.Focus();
        }

        /// <summary>
        /// Depth-first search that checks each child before its descendants and returns the first
        /// match in that order, or null if there is none. For example, a Border whose first child
        /// holds the target deep inside it returns that target before looking at the Border's
        /// second child.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            var child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                    child = GetVisualChild<T>(v);
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
