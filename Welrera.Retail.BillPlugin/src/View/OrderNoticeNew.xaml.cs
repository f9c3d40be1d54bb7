/*
 * Hosts the screen for handling online pickup and delivery orders. It builds an
 * OrderNoticeViewModel, hands it the order grid, the search box and the date pickers, and leaves
 * the order work to that view model's commands. F2 to F5 fire the view model's
 * VerifyDeliverCommand with different parameters. On key release, Up and Down move the view
 * model's selected order and send focus back to the search box. Saved per-user column visibility
 * is applied to both grids when each is initialized, keyed by the grid's Tag. The header settings
 * buttons open a column selector for the same Tag.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Controls;
using System.Windows.Controls.Primitives;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// OrderNoticeNew.xaml 的交互逻辑
    /// </summary>
    public partial class OrderNoticeNew : UserControl
    {
        OrderNoticeViewModel model;
        public OrderNoticeNew()
        {
            // The view model is created and registered under the resource key "model" before
            // InitializeComponent, so it already exists while the XAML is loaded. The control
            // references below can only be handed over after InitializeComponent has created those
            // elements.
            model = new OrderNoticeViewModel(this);
            this.Resources.Add("model", model);
            InitializeComponent();
            model.orderDataGrid = OrderGrid;
            model.txtOrderSearch = txtOrderSearch;
            model.startDatePicker = startTime;
            model.endDatePicker = endTime;
            this.DataContext = model;
        }


        private void OrderNotice_Loaded(object sender, RoutedEventArgs e)
        {
            txtOrderSearch.Focus();
            // Being offline only shows a notice; this handler disables nothing.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("网店订单处理（自提/配送）在离线情况下不能使用！");
            }
        }

        /// <summary>
        /// 订单列表点击列头的配置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderGridHeaderSetting(object sender, RoutedEventArgs e)
        {
            ConfigGridHeader(this.OrderGrid);
        }
        /// <summary>
        /// 订单商品列表点击列头的配置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderDetailGridHeaderSetting(object sender, RoutedEventArgs e)
        {
            ConfigGridHeader(this.OrderDetailGrid);
        }

        private void ConfigGridHeader(DataGrid grid)
        {
            if (grid == null)
            {
                return;
            }

            DataGridColumn dgc = null; //操作列   如果订单列表有操作，保存操作列防止配置修改的时候被隐藏

            var cols = grid.Columns;

            string id = grid.Tag.ToString();
            // Only the grid whose Tag equals this value gets special handling. If its second
            // column (index 1) is the checkbox column headed "勾选", that column is taken out of the
            // collection before the selector sees it, so the user cannot change its settings.
            if (grid.Tag.ToString() == "b4f26ac5-2de2-4842-9970-57101a51be04")
            {
                dgc = cols[1];
                if (dgc.Header.ToString() == "勾选")
                {
                    cols.RemoveAt(1);
                }
            }

            // The selector's own callback does nothing; the follow-up work happens in the callback
            // passed to PopWindowHelperNew.PopWindow below.
            ColumnSelector columnSelector = new ColumnSelector(id, cols, new Action<ColumnSettingEntity>(arg =>
            {
            }));
            PopWindowHelperNew.PopWindow(columnSelector, 500, 400, "列配置", arg =>
                {
                    var objvm = (this.DataContext as OrderNoticeViewModel);
                    // The view model's check-all flag is cleared after any column change.
                    objvm.checkAllFlag = false;
                    
                    // The saved column is put back at index 1 only if it was the checkbox column
                    // and no column with that header is present, so it cannot be added twice.
                    if (grid.Tag.ToString() == "b4f26ac5-2de2-4842-9970-57101a51be04" && dgc != null)
                    {
                        if (dgc.Header.ToString() == "勾选")
                        {
                            var findItem = grid.Columns.Where(m => m.Header.ToString() == "勾选").FirstOrDefault();
                            if (findItem == null)
                            {
                                grid.Columns.Insert(1, dgc);
                            }
                        }
                    }
                    this.txtOrderSearch.Focus();
                });
        }

        #region 键盘事件
        private void OrderNotice_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Each function key passes a different string parameter to the single
            // VerifyDeliverCommand, and the view model branches on that string. F2 is tested in a
            // separate if, but only one branch runs because e.Key holds one key.
            if (e.Key == Key.F2)
            {
                var objvm = this.DataContext as OrderNoticeViewModel;
                objvm.VerifyDeliverCommand.Execute("reverse");//反审核
            }
            if (e.Key == Key.F3)
            {
                var objvm = this.DataContext as OrderNoticeViewModel;
                objvm.VerifyDeliverCommand.Execute("Verify");//审核
            }
            else if (e.Key == Key.F4)
            {
                var objvm = this.DataContext as OrderNoticeViewModel;
                objvm.VerifyDeliverCommand.Execute("Deliver");//配送
            }
            else if (e.Key == Key.F5)
            {
                var objvm = this.DataContext as OrderNoticeViewModel;
                objvm.VerifyDeliverCommand.Execute("sendpost");//发送至微信/物流
            }

        }

        private void OrderNotice_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)//跳到订单查询
            {
                SetTextBoxFocus(sender, "txtOrderSearch");
            }
            else if (e.Key == Key.Up)
            {
                // Navigation only proceeds when SetFocus returns true, which means it has just
                // moved keyboard focus onto the first cell of the grid's selected row. If the grid
                // or that cell already holds focus, this handler does nothing.
                if (!SetFocus(sender))
                    return;
                var objvm = this.DataContext as OrderNoticeViewModel;
                if (objvm != null && objvm.OrderList != null && objvm.OrderList.Count != 0)
                {
                    var billCount = objvm.OrderList.Count;
                    if (objvm.OrderSelectedItem == null)
                    {
                        // With no selected order, Up goes to the last order, e.g. the fifth of
                        // five.
                        objvm.OrderSelectedItem = objvm.OrderList[billCount - 1];
                    }
                    else
                    {
                        var selectbill = objvm.OrderList.IndexOf(objvm.OrderSelectedItem);
                        // At the first order, or when the selected item is not in the list, the
                        // selection stays and only focus returns to the search box. Otherwise the
                        // selection moves one row up, e.g. index 3 to 2, and focus likewise goes
                        // back to the search box.
                        if (selectbill == 0 || selectbill == -1)
                        {
                            SetTextBoxFocus(sender, "txtOrderSearch");
                            return;
                        }
                        else
                        {
                            objvm.OrderSelectedItem = objvm.OrderList[selectbill - 1];
                            SetTextBoxFocus(sender, "txtOrderSearch");
                        }
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender))
                    return;
                var objvm = this.DataContext as OrderNoticeViewModel;
                if (objvm != null && objvm.OrderList != null && objvm.OrderList.Count != 0)
                {
                    var billCount = objvm.OrderList.Count;
                    if (objvm.OrderSelectedItem == null)
                    {
                        // This mirrors the Up case: with no selection, Down starts at the first
                        // order. At the last order (index Count - 1), or with an item not in the
                        // list, the selection is left unchanged.
                        objvm.OrderSelectedItem = objvm.OrderList[0];
                    }
                    else
                    {
                        var selectbill = objvm.OrderList.IndexOf(objvm.OrderSelectedItem);
                        if (selectbill == billCount - 1 || selectbill == -1)
                        {
                            SetTextBoxFocus(sender, "txtOrderSearch");
                            return;
                        }
                        else
                        {
                            objvm.OrderSelectedItem = objvm.OrderList[selectbill + 1];
                            SetTextBoxFocus(sender, "txtOrderSearch");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The name is looked up through the sender's name scope. Nothing happens when the sender
        /// is not a UserControl or the named element is not a TextBox.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            var uc = sender as UserControl;
            if (uc != null && uc.FindName(txtboxName) != null)
            {
                var txt = uc.FindName(txtboxName) as TextBox;
                if (txt != null)
                    txt.Focus();
            }
        }
        #endregion
        #region 选中datagrid的第一行第一列
        /// <summary>
        ///  选中datagrid的第一行第一列，为空格选中做准备。
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        protected bool SetFocus(object sender)
        {
            // Returns false without moving focus when the grid is missing, already focused, has no
            // selected row, or that row's container is not realized. True means focus was moved to
            // the first cell, or no cell container was found for it.
            UserControl uc = sender as UserControl;
            if (uc == null)
                return false;
            var dataGrid = uc.FindName("OrderGrid") as DataGrid;
            if (dataGrid == null)
                return false;

            //datagrid已经获得焦点
            if (dataGrid.IsFocused)
                return false;

            if (dataGrid.SelectedIndex == -1)
                return false;

            DataGridRow rows = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (rows == null)
                return false;

            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(rows);
            if (presenter == null)
                return false;

            // ContainerFromIndex(0) on the row's cells presenter is the cell of the first column.
            DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;

            if (cell != null)
            {
                if (cell.IsFocused)
                {
                    return false;
                }
                else
                {
                    cell.Focus();
                }
            }
            return true;
        }
        /// <summary>  
        ///  在parent的视觉树中查找指定类型的子元素
        /// </summary>  
        /// <typeparam  name="T">要搜索的视觉树的类型</typeparam>  
        /// <param name="parent"></param>  
        /// <returns></returns>  
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first search: each child is tested before its own subtree, and the first match
            // ends the loop. If nothing matches, default(T), which is null, is returned.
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
        /// Both grids apply their saved column visibility as soon as they are initialized.
        /// </summary>
        private void OrderGrid_Initialized(object sender, EventArgs e)
        {
            var grid = sender as DataGrid;
            SetColumnHeader(grid);
        }

        private void OrderDetailGrid_Initialized(object sender, EventArgs e)
        {
            var grid = sender as DataGrid;
            SetColumnHeader(grid);
        }

        private void SetColumnHeader(DataGrid grid)
        {
            if (grid == null)
            {
                return;
            }
            var cols = grid.Columns;

            // A missing or empty Tag is tolerated here and simply leaves the grid's columns as
            // declared.
            string id = grid.Tag?.ToString();
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            DataGridColumn curColumn = null;
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            // Configuration is read for the signed-in user's company and user id, and for the grid
            // id held in Tag.
            GridConfigDAL dal = new GridConfigDAL(curUser.CompanyID, curUser.UserID);
            var configs = dal.GetGridConfigModels(id);

            if (configs != null)
            {
                configs.ToList().ForEach(item =>
                {
                    // Each saved entry is matched to the first column whose Header equals its
                    // ColumnName. Entries with no matching column are ignored, and columns without
                    // an entry keep their XAML visibility.
                    curColumn = cols.FirstOrDefault(column => column.Header.Equals(item.ColumnName));
                    if (curColumn != null)
                    {
                        // IsVisable is converted through its string form, so it must read as True
                        // or False (case-insensitive), or Boolean.Parse throws.
                        curColumn.Visibility = Boolean.Parse(item.IsVisable.ToString()) ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }
    }
}
