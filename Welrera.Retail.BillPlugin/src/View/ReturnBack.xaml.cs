/*
 * Implements the screen for returning goods against an existing order. The constructor wraps the
 * view model in a Castle DynamicProxy class proxy with an interceptor and loads it with the order.
 * It makes the proxy the DataContext and hands it the product box, save-hint button and grid. Keys
 * pass through layers: PreviewKeyDown closes the "more" popup, lets digits and Shift through,
 * skips shielded keys and resolves the rest to a shortcut action or a view-model call. KeyUp moves
 * the selected product with Up/Down and jumps focus with F1/F2. Grid column visibility is restored
 * from saved per-user settings and edited through a column selector popup.
 */
using Welrera.Retail.BillPlugin.Aop;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.Common.Business;
using Castle.DynamicProxy;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using Timer = System.Windows.Forms.Timer;
using TextChangedEventArgs = System.Windows.Controls.TextChangedEventArgs;
using System.Windows.Controls.Primitives;
namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// Interaction logic for ReturnBack.xaml
    /// </summary>
    public partial class ReturnBack : UserControl
    {
        /// <summary>
        /// The order of steps matters: the key tables are cached first, the proxy is loaded with
        /// the order before it becomes the DataContext, and controls are handed over only after
        /// InitializeComponent.
        /// </summary>
        public ReturnBack(OrderBillEntity order)
        {
            // These three tables are cached once here, but dicShortcut is read again from
            // KeyboardManager on every shortcut press in TriggerEventByKey.
            this.lstShieldKey = KeyMapping.Instance.ShieldKey; //快捷键屏蔽列表
            this.dicShortcut = KeyboardManager.Instance.dicKey;
            this.lstMappingKey = KeyMapping.Instance.KeyDownMapping;
            var p = new RetailBaseViewModelInterceptor();
            var generator = new ProxyGenerator();
            // CreateClassProxy builds a subclass of ReturnBackViewModel so the interceptor sees
            // calls to its virtual members; the proxy, not a plain instance, is what gets bound
            // and stored in viewModel.
            var proxyInstance = generator.CreateClassProxy<ReturnBackViewModel>(p);
            proxyInstance.InitInfo(order);
            this.DataContext = proxyInstance;
            viewModel = proxyInstance;
            InitializeComponent();

            // The named controls exist only after InitializeComponent has run, so these
            // assignments must stay below it or the view model would receive nulls.
            proxyInstance.txtPtypeBox = txtPtype;
            proxyInstance.btnSaveHint = btnsaveHint;
            proxyInstance.dataGrid = dataGrid;
        }

        /// <summary>
        /// 焦点在最后选中的产品上
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="txtboxName"></param>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            // Resolves the name in the sender's name scope and silently does nothing when the
            // sender is not a UserControl, the name is unknown, or the element is not a TextBox.
            var ck = sender as UserControl;
            if (ck == null || ck.FindName(txtboxName) == null)
            {
                return;
            }
            var tb = (ck.FindName(txtboxName)) as TextBox;
            if (tb != null)
            {
                tb.Focus();
            }
        }

        /// <summary>
        /// 键盘操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        ///
        private void Refund_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                SetTextBoxFocus(sender, "txtPtype");
            }
            else if (e.Key == Key.F2)
            {
                var viewModel = DataContext as RefundViewModel;
                if (viewModel == null) { return; }
                // Member search is switched to phone mode before focusing the member box, so
                // whatever is typed next is searched as a phone number.
                viewModel.vipSearchType = VipSeachTypeEnum.Phone;
                SetTextBoxFocus(sender, "txtUser");
            }
            else if (e.Key == Key.Up)
            {
                // Up is ignored whenever SetFocus returns false: no grid, grid itself focused, no
                // selected row, or the first cell already focused.
                if (!SetFocus(sender))
                {
                    return;
                }
                var viewModel = DataContext as RefundViewModel;
                if (viewModel != null && viewModel.PTypeModelList != null)
                {
                    if (viewModel.PTypeModelList.Count == 0)
                    {
                        return;
                    }
                    var last = viewModel.PTypeModelList.Count;
                    if (viewModel.SelectItem == null)
                    {
                        // With nothing selected, Up starts from the bottom: for a list of 5
                        // products the selection becomes index 4.
                        viewModel.SelectItem = viewModel.PTypeModelList[last - 1];
                    }
                    else
                    {
                        var selectindex = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                        // At the first row, or when the selected item is no longer in the list,
                        // the selection stays and only focus returns to the product box; otherwise
                        // index 2 becomes 1 and focus still returns there so typing can continue.
                        if (selectindex == 0 || selectindex == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtype");
                        }
                        else
                        {
                            viewModel.SelectItem = viewModel.PTypeModelList[selectindex - 1];
                            SetTextBoxFocus(sender, "txtPtype");
                        }
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender))
                {
                    return;
                }
                var viewModel = DataContext as RefundViewModel;
                if (viewModel != null && viewModel.PTypeModelList != null)
                {
                    if (viewModel.PTypeModelList.Count == 0)
                    {
                        return;
                    }
                    var last = viewModel.PTypeModelList.Count;
                    if (viewModel.SelectItem == null)
                    {
                        // Down mirrors Up: with nothing selected it starts at index 0, and at the
                        // last index (Count - 1) or an unlisted item it only returns focus.
                        viewModel.SelectItem = viewModel.PTypeModelList[0];
                    }
                    else
                    {
                        var selectindex = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                        if (selectindex == last - 1 || selectindex == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtype");
                        }
                        else
                        {
                            viewModel.SelectItem = viewModel.PTypeModelList[selectindex + 1];
                            SetTextBoxFocus(sender, "txtPtype");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves keyboard focus to the first cell of the grid's selected row. Returns true once a
        /// row container and its cells presenter are found and the first cell is not already
        /// focused, including when that first cell container is null and nothing is focused.
        /// </summary>
        protected bool SetFocus(object sender)
        {
            var parent = sender as UserControl;
            if (parent == null)
            {
                return false;
            }
            var grid = parent.FindName("dataGrid") as DataGrid;

            if (grid == null)
            {
                return false;
            }
            if (grid.IsFocused)
            {
                return false;
            }
            if (grid.SelectedIndex == -1)
            {
                return false;
            }

            // ContainerFromIndex yields null for a row whose container has not been generated,
            // such as one scrolled out of a virtualized grid, so the method gives up.
            var row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(grid.SelectedIndex);
            if (row == null)
            {
                return false;
            }

            var presenter = GetVisualChild<DataGridCellsPresenter>(row);

            if (presenter == null)
            {
                return false;
            }

            var cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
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
        /// Depth-first search of the visual tree that returns the first descendant of type T,
        /// testing each child before descending into it, and default(T) when there is none.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childrenCount; i++)
            {
                var visual = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = visual as T;
                if (child == null)
                {
                    // Recursion only happens when the child itself is not a T, so a match near the
                    // top of one branch wins over deeper ones.
                    child = GetVisualChild<T>(visual);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        private void Refund_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Focus starts in the product box so scanning or typing can begin as soon as the view
            // is shown.
            txtPtype.Focus();
        }

        /// <summary>
        /// 快捷键操作交由系统处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Refund_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The popup is closed on every key press, before any filtering, so even digit keys
            // dismiss it.
            ClosePop();
            // Number-row and keypad digits always pass through as ordinary input and are never
            // treated as shortcuts.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9))
            {
                e.Handled = false;
                return;
            }
            // Only Shift on its own is let through here; combinations such as Ctrl+Shift continue
            // into the shortcut checks.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                e.Handled = false;
                return;
            }

            string key = e.Key.ToString();

            // Shielded keys are compared by the Key enum name, such as "F5", with a case-sensitive
            // list lookup.
            if (lstShieldKey.Contains(key))
            {
                return;
            }
            var viewModel = DataContext as RefundViewModel;
            // Any exception thrown while running a shortcut is shown as a tip message instead of
            // leaving the event handler.
            try
            {
                if (viewModel == null) return;
                TriggerEventByKey(e, viewModel);
            }
            catch (Exception ex)
            {
                TipMessageManager.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// 通过按键触发事件、快捷键触发事件
        /// </summary>
        /// <param name="e"></param>
        /// <param name="interViewModel"></param>
        private void TriggerEventByKey(KeyEventArgs e, RefundViewModel interViewModel)
        {
            // StartShortcut is called and dicKey re-read on every press, so the handler always
            // works from the current shortcut table.
            KeyboardManager.Instance.StartShortcut(); this.dicShortcut = KeyboardManager.Instance.dicKey;
            if (dicShortcut == null || dicShortcut.Count == 0)
            {
                return;
            }
            //-----快捷键事件  Start------
            string key = e.Key.ToString().ToLower();
            // With Alt held WPF reports Key.System and puts the real key in SystemKey, so that key
            // is used instead, lower-cased, for example "f4".
            if (key.ToLower() == "system")
            {
                key = e.SystemKey.ToString().ToLower();
            }
            var modifiers = e.KeyboardDevice.Modifiers.ToString();
            // Modifiers.ToString equals one of these names only when exactly one modifier is held;
            // Ctrl+D gives "control+d", while "Control, Shift" gets no prefix.
            if (modifiers == "Control" || modifiers == "Alt" || modifiers == "Shift")
            {
                key = string.Format("{0}+{1}", modifiers, key).ToLower();
            }
            var MappingKeyDownList = KeyMapping.Instance.KeyDownMapping;
            string keyInsrt = key;
            // Lookup takes one mapping step at most: if the key is not in dicShortcut but the
            // mapping table has it, the mapped name is tried instead, and the handler returns when
            // neither is found.
            if (!dicShortcut.ContainsKey(key))
            {
                if (!MappingKeyDownList.Keys.Contains(key))
                {
                    return;
                }
                keyInsrt = MappingKeyDownList[key];
                if (!dicShortcut.ContainsKey(keyInsrt))
                {
                    return;
                }
            }
            var shortcutActions = KeyboardManager.Instance.ShortcutActions;
            // The action search uses the unmapped key, matching the action's custom Keys when set
            // and its DefaultKeys otherwise, case-insensitively; the mapped name is only used for
            // the dicShortcut branch.
            KeyAction find = shortcutActions.Find(action => !string.IsNullOrEmpty(action.Keys) ? action.Keys.ToLower() == key.ToLower() : action.DefaultKeys.ToLower() == key.ToLower());
            string strIngore = "挂单,取单,要货管理,会员,钱箱,门店库存查询,次卡消费，交班，自提配送，零售查询";
            if (find != null)
            {
                // This is a substring test on the whole list string, so a matching action is
                // swallowed without running whenever its name occurs anywhere inside that text.
                if (strIngore.Contains(find.Name))
                {
                    e.Handled = true;
                }
                else
                {
                    // The action is queued on the UI dispatcher while e.Handled is set right away,
                    // so the key never reaches the focused control.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The action with this name is called through ActionArgu with a fixed
                        // argument rather than receiving the view.
                        if (find.Name == "开单退货")
                        {
                            find.ActionArgu("开单");
                        }
                        else
                        {
                            find.Action(this);
                        }
                    });
                    e.Handled = true;

                }
            }
            else
            {
                // keyInsrt is either the typed key or its mapped name, and the checks above
                // guarantee it is present in dicShortcut.
                var entity = dicShortcut[keyInsrt];
                switch (entity.FunctionName)
                {
                    case "数量":
                        interViewModel.AlterCount("数量", this.GetType());
                        e.Handled = true;
                        break;
                    case "单价":
                        interViewModel.AlterCount("退货单价", this.GetType());
                        e.Handled = true;
                        break;
                    case "折扣":
                        interViewModel.AlterCount("折扣", this.GetType()); e.Handled = true;
                        break;
                    // The print-last-bill shortcut is consumed here without doing anything on this
                    // screen.
                    case "打印上一单":
                        e.Handled = true;
                        break;
                    case "移除商品":
                        interViewModel.DeletePtypeCommand.Execute(null);
                        e.Handled = true;
                        break;
                    case "重置":
                        interViewModel.ClearPage();
                        e.Handled = true;
                        break;
                    case "营业员":
                        interViewModel.OpenEtype("", this.GetType());
                        e.Handled = true;
                        break;
                    case "整单折扣":
                        interViewModel.OpenOrderDiscount.Execute(this.GetType());
                        e.Handled = true;
                        break;
                    case "优惠":
                        interViewModel.OpenOrderPreference.Execute(this.GetType());
                        e.Handled = true;
                        break;
                    case "结算":
                        interViewModel.SaveHint(null, 0);
                        e.Handled = true;
                        break;
                    case "商品查询":
                        interViewModel.ShortCutPtypeCommand.Execute(this.GetType());
                        e.Handled = true;
                        break;
                    case "赠送":
                        interViewModel.GiveawayCommand.Execute(this.GetType());
                        e.Handled = true;
                        break;

                    case "备注":
                        interViewModel.EditRemark();
                        e.Handled = true;
                        break;
                    // Unlike the other cases, the add and reduce count shortcuts leave e.Handled
                    // false, so the key keeps routing to the focused control.
                    case "增加数量":
                        interViewModel.AddPTypeCountCommand.Execute(null);
                        break;
                    case "减少数量":
                        interViewModel.ReducePTypeCountCommand.Execute(null);
                        break;
                }
            }
            //-----快捷键事件  End------
        }


        /// <summary>
        /// The grid's Tag is its configuration key. The selector works on the live Columns
        /// collection, and focus returns to the product box when the popup closes, or when the
        /// selector reports a null result.
        /// </summary>
        private void Header_Setting(object sender, RoutedEventArgs e)
        {
            var Columns = dataGrid.Columns;
            var columns = dataGrid.Tag.ToString();
            ColumnSelector window = new ColumnSelector(columns, dataGrid.Columns, (arg) =>
            {
                if (arg == null)
                {
                    txtPtype.Focus();
                }
            });
            PopWindowHelperNew.PopWindow(window, 400, 420, "列配置", arg =>
            {
                txtPtype.Focus();
            });
        }

        /// <summary>
        /// Applies saved visibility to each column whose header text matches a saved entry; entries
        /// without a matching column are ignored, and a missing or empty Tag skips everything.
        /// </summary>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            DataGrid dgrid = sender as DataGrid;
            var columns = dgrid.Tag?.ToString() ?? "";
            if (string.IsNullOrEmpty(columns)) return;
            var currentUser = CurrentAuthHelper.CurrentUser;
            // Saved grid settings are looked up per company and per user.
            GridConfigDAL gridConfigDAL = new GridConfigDAL(currentUser.CompanyID, currentUser.UserID);
            var gridConfigs = gridConfigDAL.GetGridConfigModels(dgrid.Tag.ToString());
            if (gridConfigs != null)
            {
                gridConfigs.ToList().ForEach(item =>
                {
                    var dataGridColumn = dgrid.Columns.FirstOrDefault(column => column.Header.Equals(item.ColumnName));

                    if (dataGridColumn != null)
                    {
                        dataGridColumn.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
                ConfigColumnHeader(dgrid, gridConfigs);
            }
        }
        /// <summary>
        /// Each of the three columns is hidden when the saved settings have no entry for it at all;
        /// when an entry exists, the visibility set by the loop above stands.
        /// </summary>
        private void ConfigColumnHeader(DataGrid dgrid, IList<GridConfigEntity> configList)
        {
            var config = configList.FirstOrDefault(x => x.ColumnName == "商品编号");
            if (config == null)
            {
                var dataGridColumn = dgrid.Columns.FirstOrDefault(column => column.Header.Equals("商品编号"));
                dataGridColumn.Visibility = Visibility.Collapsed;
            }

            config = configList.FirstOrDefault(x => x.ColumnName == "规格");
            if (config == null)
            {
                var dataGridColumn = dgrid.Columns.FirstOrDefault(column => column.Header.Equals("规格"));
                dataGridColumn.Visibility = Visibility.Collapsed;
            }

            config = configList.FirstOrDefault(x => x.ColumnName == "型号");
            if (config == null)
            {
                var dataGridColumn = dgrid.Columns.FirstOrDefault(column => column.Header.Equals("型号"));
                dataGridColumn.Visibility = Visibility.Collapsed;
            }
        }
        #region txtPtype 光标监控跳转
        /// <summary>
        /// Drops the last character and puts the caret at the new end, for example "ABC" becomes
        /// "AB" with SelectionStart 2; the text must not be empty, since Substring with length -1
        /// throws.
        /// </summary>
        void SetTxtType(object sender)
        {
            var txtPtype = sender as TextBox;
            int ei = txtPtype.Text.Length - 1;
            txtPtype.Text = txtPtype.Text.Substring(0, txtPtype.Text.Length - 1);
            txtPtype.SelectionStart = ei;
        }
        #endregion

        /// <summary>
        /// Records when text was changed at offset 0, the start of the product box.
        /// </summary>
        private DateTime time;                                       //  键盘键入操作模式指定变量

        private DateTime timenext;                                  //  键盘键入操作模式指定变量

        private TimeSpan timetimenext;                             //  键盘键入操作模式指定变量

        /// <summary>
        /// A Windows Forms timer; setting Enabled to true starts it.
        /// </summary>
        private Timer timer = new Timer();                        //  键盘键入操作模式指定变量

        ReturnBackViewModel viewModel;                               //  全局ViewModel用以键盘驱动动作当中
        #region 键盘操作模块

        #region 设置屏蔽快捷键列表

        /// <summary>
        /// Key names, as given by Key.ToString, that PreviewKeyDown lets pass without shortcut
        /// handling.
        /// </summary>
        private List<string> lstShieldKey = null;              //  当前页面屏蔽的快捷键，也在配置文件当中设置 通过 ShieldKey.config配置


        /// <summary>
        /// Maps a key name to an alternative name used when the first is not in the shortcut table;
        /// txtPtype_KeyDown also swallows these alternatives.
        /// </summary>
        private Dictionary<string, string> lstMappingKey = null; //  映射表，主要功能是对相同的keyvalue 进行映射用在 computer平台

        private Dictionary<string, ShortcutEntity> dicShortcut = null; //  快捷键映射列表
        #endregion
        #endregion
        #region 聚焦
        private void txtPtype_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Reset on each change to about 92,990 ms (50 ms + 93,000 ms - 60 ms, give or take the
            // gap between the two clock reads), so the under-5 ms test below fails unless the
            // offset-3 branch recomputes it.
            timetimenext = DateTime.Now + TimeSpan.FromMilliseconds(50) - DateTime.Now.AddMinutes(-1.55).AddMilliseconds(60);
            if (e.Changes.ElementAt(0).Offset == 0)
            {
                time = DateTime.Now;
            }

            // A change at offset 3, usually the fourth character, measures time since the offset-0
            // change; characters at 0 ms and 3 ms give 3 ms, which enables the timer.
            if (e.Changes.ElementAt(0).Offset == 3)
            {
                timenext = DateTime.Now;
                timetimenext = this.timenext - this.time;
            }
            // TimeSpan.TotalMilliseconds is the total duration, not only the millisecond
            // component.
            if (timetimenext.TotalMilliseconds < 5)
            {
                // The timer is only switched on here and is never turned off by this handler.
                if (!timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }
        #endregion


        /// <summary>
        /// Rebuilds, on every key press, a list of all shortcut key names plus their mapped names.
        /// Digits pass, while plus, minus and any listed key are marked handled so the product box
        /// does not receive them.
        /// </summary>
        private void txtPtype_KeyDown(object sender, KeyEventArgs e)
        {
            List<string> furkeyvalue = new List<string>();            //  观察键名后的值
            List<string> innerkeyvalue = KeyboardManager.Instance.dicKey.Keys.ToList();   //  验证键名的知存值

            furkeyvalue.AddRange(innerkeyvalue);
            foreach (var key in innerkeyvalue)
            {
                if (lstMappingKey.ContainsKey(key))
                {
                    furkeyvalue.Add(lstMappingKey[key]);
                }
            }

            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9))     // 键盘输入数字键
            {
                e.Handled = false;
                return;
            }

            if (e.Key == Key.Add || e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                e.Handled = true;
                return;
            }
            // Both Key and SystemKey are lower-cased before the check, so only shortcuts
            // registered without a modifier prefix, such as "f3" rather than "control+d", can
            // match here.
            if (furkeyvalue.Contains(e.Key.ToString().ToLower()) || furkeyvalue.Contains(e.SystemKey.ToString().ToLower()))
            {
                e.Handled = true;
                return;
            }
        }
        #region 更多

        private void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons toggle the same popup; ClosePop only ever closes it.
            pop.IsOpen = !pop.IsOpen;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            pop.IsOpen = !pop.IsOpen;
        }


        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Shows a fixed tip message instead of performing any action.
            TipMessageManager.ShowMessage("此功能即将开放。。。");
        }


        /// <summary>
        /// Public and also called at the start of every PreviewKeyDown, so any key press closes the
        /// popup.
        /// </summary>
        public void ClosePop()
        {
            if (pop.IsOpen)
            {
                pop.IsOpen = false;
            }
        }
        #endregion

        private void UserControl_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string text = e.Text;

            // Typing while another element has focus moves focus back to the product box.
            if (e.OriginalSource != this.txtPtype)
            {
                this.txtPtype.Focus();
            }
        }

        private void ComboView(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Relies on DataContext being a ReturnBackViewModel, which the proxy set in the
            // constructor is, since it subclasses that type.
            var viewmodel = this.DataContext as ReturnBackViewModel;
            viewmodel.ViewComboDetailCommand.Execute(null);
        }
    }
}
