/*
 * Code-behind for the purchase-order entry screen: it binds a PurchaseGoodsAddViewModel built from
 * the passed entity and callback, and routes keyboard input to that view model's commands.
 * PreviewKeyDown turns each key press into a lowercase key string, optionally with a modifier
 * prefix. It looks that string up in the shared shortcut table, falling back to the KeyDownMapping
 * aliases, and runs the matching command. Up and Down move the detail grid's selected row through
 * the view model and hand focus back to the product search box. The grid's column visibility is
 * loaded from saved per-user settings when the grid initializes.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using CentralApiSdk.Domain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PurchaseGoods 采购订单新增页面
    /// </summary>
    public partial class PurchaseGoodsAdd : UserControl
    {

        /// <summary>
        /// Created in the constructor and also set as DataContext; handlers re-read DataContext
        /// instead of using this field.
        /// </summary>
        PurchaseGoodsAddViewModel model = null;
        /// <summary>
        /// Time of the text change at offset 0 in the search box; used with timenext to measure
        /// input speed.
        /// </summary>
        private DateTime time;
        private DateTime timenext;
        /// <summary>
        /// Gap between the changes at offset 0 and offset 3; recomputed on every text change.
        /// </summary>
        private TimeSpan timetimenext;
        /// <summary>
        /// Shortcut table keyed by lowercase key strings such as "control+d"; refreshed from
        /// KeyboardManager on every shortcut lookup.
        /// </summary>
        Dictionary<string, Entity.ShortcutEntity> dicShortcut = null;
        /// <summary>
        /// Key names that PreviewKeyDown ignores, except "ImeProcessed", which is swapped for the
        /// real key.
        /// </summary>
        private List<string> lstShieldKey = null;
        /// <summary>
        /// Only enabled by the fast-input check in txtPtypeCode_TextChanged; no interval or Tick
        /// handler is set here.
        /// </summary>
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public PurchaseGoodsAdd(CentralApiSdk.Domain.PurchaseGoodsEntity entity,  Action<bool> action)
        {
            #region 快捷键设置
            // The shortcut tables are read before InitializeComponent, so they are ready before
            // any key event can fire.
            dicShortcut = Common.Keyboard.KeyboardManager.Instance.dicKey;
            lstShieldKey = Common.Keyboard.KeyMapping.Instance.ShieldKey;
            #endregion

            InitializeComponent();
            // The view model gets the search box itself, not just data, so it can work with that
            // control directly.
            model = new PurchaseGoodsAddViewModel(entity, action,txtPtypeCode);
            this.DataContext = model;
        }

        /// <summary>
        /// 显示表列配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PurchaseGoodsGridHeaderSetting(object sender, RoutedEventArgs e)
        {
            // Opens the column picker for the detail grid; the grid's Tag is the table name under
            // which column settings are kept.
            var dg = this.OrderDetailGrid;
            if (dg != null)
            {
                ObservableCollection<DataGridColumn> dgCols = dg.Columns;
                string tableName = dg.Tag.ToString();
                // The callback does nothing, so all column changes are left to ColumnSelector
                // itself.
                ColumnSelector cs = new ColumnSelector(tableName, dgCols, (setting) =>
                {
                });
                // Shows a 400x420 popup; when it closes, focus goes back to the product search box
                // so scanning can go on.
                PopWindowHelperNew.PopWindow(cs, 400, 420, "列配置", (result) => { txtPtypeCode.Focus(); }, false, null);
            }
        }

        private void PurchaseGoods_Loaded(object sender, RoutedEventArgs e)
        {
            txtPtypeCode.Focus();
        }

        private void txtPtypeCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Default gap is about 1.55 min + 50 ms - 60 ms ≈ 92,990 ms, far above the 5 ms limit,
            // so only the change at offset 3 can enable the timer.
            timetimenext = DateTime.Now.AddMilliseconds(50) - DateTime.Now.AddMinutes(-1.55).AddMilliseconds(60);
            if (e.Changes.ElementAt(0).Offset == 0)
            {
                time = DateTime.Now;

            }
            // The fourth character arriving within 5 ms of the first is taken as machine-speed
            // input, for example from a scanner.
            if (e.Changes.ElementAt(0).Offset == 3)
            {
                timenext = DateTime.Now;

                timetimenext = timenext - time;
            }

            // TimeSpan.TotalMilliseconds is the whole interval, so 1.002 s does not pass; only a
            // burst under 5 ms does.
            if (timetimenext.TotalMilliseconds < 5)
            {
                if (timer.Enabled == false)
                {
                    timer.Enabled = true;

                }
            }

        }
        /// <summary>
        /// 商品明细Grid快捷键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PurchaseGoods_KeyUp(object sender, KeyEventArgs e)
        {
            //光标指向左边商品搜索框
            if (e.Key == Key.F1)
            {
                // F1 sends focus to the search box no matter which control has it.
                SetTextBoxFocus(sender, "txtPtypeCode");
            }
            //上箭头
            if (e.Key == Key.Up)
            {
                // SetFocus first moves keyboard focus into the selected grid row; if it cannot, or
                // focus is already there, the key is left to the grid's own handling.
                if (!this.SetFocus(sender))
                {
                    return;
                }
                PurchaseGoodsAddViewModel vm = this.DataContext as PurchaseGoodsAddViewModel;
                if (vm != null && vm.OrderDetailList != null && vm.OrderDetailList.Count > 0)
                {
                    int count = vm.OrderDetailList.Count;
                    if (vm.OrderDetailSelectedItem == null)
                    {
                        // With no selection, Up starts from the last row.
                        vm.OrderDetailSelectedItem = vm.OrderDetailList[count - 1];
                    }
                    else
                    {
                        int index = vm.OrderDetailList.IndexOf(vm.OrderDetailSelectedItem);//已选中的行索引
                        // At the first row, or when the selection is not in the list, the
                        // selection stays put and only focus returns to the search box.
                        if (index == 0 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtypeCode");
                        }
                        else
                        {
                            vm.OrderDetailSelectedItem = vm.OrderDetailList[index - 1];
                            // After each move focus goes back to the search box, so the next scan
                            // or typed code goes there and not into the grid.
                            SetTextBoxFocus(sender, "txtPtypeCode");
                        }
                    }
                }
            }
            if (e.Key == Key.Down)
            {
                if (!this.SetFocus(sender))
                {
                    return;
                };
                PurchaseGoodsAddViewModel vm = this.DataContext as PurchaseGoodsAddViewModel;
                if (vm != null && vm.OrderDetailList != null && vm.OrderDetailList.Count > 0)
                {
                    int count = vm.OrderDetailList.Count;
                    if (vm.OrderDetailSelectedItem == null)
                    {
                        // With no selection, Down starts from the first row.
                        vm.OrderDetailSelectedItem = vm.OrderDetailList[0];
                    }
                    else
                    {
                        int index = vm.OrderDetailList.IndexOf(vm.OrderDetailSelectedItem);//已选中的行索引
                        // At the last row (index count - 1) or an unknown selection, the selection
                        // stays and focus returns to the search box.
                        if (index == count - 1 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtypeCode");
                        }
                        else
                        {
                            vm.OrderDetailSelectedItem = vm.OrderDetailList[index + 1];
                            SetTextBoxFocus(sender, "txtPtypeCode");
                        }
                    }
                }
            }

        }


        /// <summary>
        /// 设置文本框获取焦点
        /// </summary>
        /// <param name="sender">触发事件对象</param>
        /// <param name="txtboxName">文本框名称</param>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            // Looks the name up in the UserControl's name scope, so sender must be this view.
            // Other senders, unknown names and non-TextBox matches are ignored.
            UserControl userControl = sender as UserControl;
            if (userControl == null || userControl.FindName(txtboxName) == null)
            {
                return;
            }
            TextBox tb = userControl.FindName(txtboxName) as TextBox;
            if (tb != null)
            {
                tb.Focus();
            }
        }

        /// <summary>
        /// 设置数据行焦点
        /// </summary>
        /// <returns>获取焦点 true, 否则返回false</returns>
        protected bool SetFocus(object sender)
        {
            // Returns false when the grid is missing, is itself focused, has no selection, its row
            // or cell presenter isn't generated yet, or the first cell already has focus.
            UserControl userControl = sender as UserControl;
            if (userControl == null)
            {
                return false;
            }

            var dataGrid = userControl.FindName("OrderDetailGrid") as DataGrid;
            if (dataGrid == null)
            {
                return false;
            }
            if (dataGrid.IsFocused)
            {
                return false;
            }
            if (dataGrid.SelectedIndex == -1)
            {
                return false;
            }
            // ContainerFromIndex returns null for rows that are virtualized or not yet rendered;
            // that case returns false.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);

            if (row == null)
            {
                return false;
            }
            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                return false;
            }
            // Focus goes to the first cell of the selected row. If that cell isn't generated,
            // nothing is focused but true is still returned.
            DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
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


        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T, or
        /// null when there is none.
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
                    // Searches the whole subtree of one child before moving on to its next
                    // sibling.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
        private void txtPtypeCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Space is swallowed so it never reaches the search box text.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }


        public void PurchaseGoods_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            PurchaseGoodsAddViewModel mainViewModel = this.DataContext as PurchaseGoodsAddViewModel;
            // Escape, or a call with both arguments null, runs the cancel command directly,
            // bypassing the shortcut table.
            if ((e == null && sender == null) || e.Key == Key.Escape)
            {
                mainViewModel.EscCancelCommand.Execute(null);
                if (e != null)
                    e.Handled = true;
                return;
            }
            try
            {
                string realKey = e.Key.ToString();
                if (lstShieldKey.Contains(realKey))
                {
                    // For IME composition the key reported is ImeProcessed; the key actually
                    // pressed is in ImeProcessedKey. Any other shielded key ends handling here.
                    if (realKey == "ImeProcessed")
                    {
                        realKey = e.ImeProcessedKey.ToString();
                    }
                    else
                        return;
                }
                if (mainViewModel == null)
                    return;

                this.TriggerEventByRealKey(e, mainViewModel, realKey);
            }
            catch (Exception ex)
            {
                // Errors from shortcut handling are shown as a tip message instead of propagating
                // out of the key event.
                TipMessageManager.ShowMessage(ex.Message);
            }

        }

        /// <summary>
        /// 获取子控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="typename"></param>
        /// <returns></returns>
        public List<T> GetChildObjectsByTag<T>(DependencyObject obj, Type typename) where T : Control
        {
            // Recursively collects every visual descendant of type T, including those nested
            // inside other matches, in depth-first order. The type argument plays no part in the
            // search.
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


        private void TriggerEventByRealKey(KeyEventArgs e, PurchaseGoodsAddViewModel mainViewModel, string realKey)
        {
            // StartShortcut is called before reading dicKey, and the table is re-read each time,
            // so changes to the shortcut setup apply right away.
            Welrera.Retail.Common.Keyboard.KeyboardManager.Instance.StartShortcut();
            this.dicShortcut = Common.Keyboard.KeyboardManager.Instance.dicKey;
            var lstAction = Common.Keyboard.KeyboardManager.Instance.ShortcutActions;
            if (dicShortcut == null || dicShortcut.Count == 0)
                return;
            realKey = realKey.ToLower();
            // Keys pressed with Alt come through as "System"; the real key is in SystemKey.
            if (realKey == "system")
                realKey = e.SystemKey.ToString().ToLower();
            string modifier = e.KeyboardDevice.Modifiers.ToString();
            // A prefix is added only for a single modifier. A combination such as "Control, Shift"
            // does not equal any of the three, so the bare key is used. Example: Ctrl+D gives
            // "control+d".
            if (modifier == "Control" || modifier == "Alt" || modifier == "Shift")
            {
                realKey = string.Format("{0}+{1}", modifier, realKey).ToLower();
            }
            var KeyDownMappings = Common.Keyboard.KeyMapping.Instance.KeyDownMapping;
            var realKeyFinally = realKey;
            // A direct match is tried first. Otherwise the KeyDownMapping alias is tried, and the
            // key is dropped if neither matches.
            if (!dicShortcut.ContainsKey(realKey))
            {
                if (KeyDownMappings.Keys.Contains(realKey))//看是否在映射列表里
                {
                    realKeyFinally = KeyDownMappings[realKey];
                    if (!dicShortcut.ContainsKey(realKeyFinally))//存在映射但是仍然匹配不到的
                        return;
                }
                else
                    return;
            }
            var entity = dicShortcut[realKeyFinally];
            // Dispatch goes by the shortcut's configured function name. A name with no case here
            // leaves e unhandled, so the key reaches the focused control.
            switch (entity.FunctionName)
            {
                case "移除商品":
                    mainViewModel.DeletePTypeCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "重置":
                    mainViewModel.ResetOrderCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "商品查询":
                    mainViewModel.OpenPtypeCommand.Execute(this.GetType());
                    e.Handled = true;
                    break;
                case "回退":
                    mainViewModel.EscCancelCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "结算":
                    mainViewModel.SaveOrderCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "数量":
                    // The "OutCount" argument tells the view model which quantity field to change.
                    mainViewModel.ChangePtypeCountCommand.Execute("OutCount");
                    e.Handled = true;
                    break;
               
            }
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            DataGrid dgrid = sender as DataGrid;
            // A grid without a Tag has no saved configuration and keeps its XAML column
            // visibility.
            var tag = dgrid.Tag?.ToString() ?? "";
            if (String.IsNullOrEmpty(tag))
            {
                return;
            }
            var curAuthUser = CurrentAuthHelper.CurrentUser;
            // Column settings are stored per company and user of the current login.
            GridConfigDAL gridConfigDAL = new Common.Business.GridConfigDAL(curAuthUser.CompanyID, curAuthUser.UserID);
            IList<GridConfigEntity> items = gridConfigDAL.GetGridConfigModels(dgrid.Tag.ToString());
            if (items != null)
            {
                items.ToList().ForEach(item =>
                {
                    // Saved entries are matched to columns by header text. Entries with no
                    // matching column are skipped, and columns with no entry keep their default
                    // visibility.
                    DataGridColumn column = dgrid.Columns.Where(col => col.Header.Equals(item.ColumnName)).FirstOrDefault();
                    if (column != null)
                    {
                        column.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }

        private void ptypeSearch_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string txt = e.Text;//新输入的字符
            // Text typed while another control has focus sends focus to the search box. This
            // character still goes to the original target; later input goes to the search box.
            if (!(e.OriginalSource == txtPtypeCode))
            {
                txtPtypeCode.Focus();
            }
        }

    }
}
