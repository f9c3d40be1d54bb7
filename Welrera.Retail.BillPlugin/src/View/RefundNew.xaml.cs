/*
 * Code-behind for a WPF refund entry screen that creates a RefundViewModel, hands it some named
 * controls and turns keyboard input into view-model commands. PreviewKeyDown closes the "more"
 * popup and sends keys to TriggerEventByKey, which resolves a shortcut through KeyboardManager and
 * KeyMapping. It then runs either a registered KeyAction or a case in a switch on the function
 * name. Key-ups on arrows move the grid selection while returning focus to txtPtype, and
 * txtPtype's own KeyDown swallows shortcut keys. Grid column visibility is restored from per-user
 * saved config when the grid initializes and can be edited through a column-selector popup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using GalaSoft.MvvmLight.Threading;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Controls.Primitives;


namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// RefundNew.xaml 的交互逻辑
    /// </summary>
    public partial class RefundNew : UserControl
    {
        /// <summary>
        /// WinForms timer that txtPtype_TextChanged enables when two text changes arrive less than
        /// 5 ms apart; no Tick handler or Interval is set in this code.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Time of the last text change at offset 0 in txtPtype; it is the start point for the gap
        /// measured in txtPtype_TextChanged.
        /// </summary>
        private DateTime time;
        /// <summary>
        /// Time of the last text change at offset 3 in txtPtype; the gap is measured from time to
        /// this value.
        /// </summary>
        private DateTime timenext;
        /// <summary>
        /// Gap checked against 5 ms; it is reset on every text change and only gets a short value
        /// from the offset-3 branch.
        /// </summary>
        private TimeSpan timetimenext;
        /// <summary>
        /// View model built in the constructor; TriggerEventByKey's "退货调单" case uses this field,
        /// while the other cases use the DataContext passed in.
        /// </summary>
        RefundViewModel viewModel;
        /// <summary>
        /// 快捷键屏蔽列表
        /// </summary>
        List<string> lstShieldKey = null;
        /// <summary>
        /// 快捷键映射列表
        /// </summary>
        Dictionary<string, string> lstMappingKey = null;
        /// <summary>
        /// 快捷键列表
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;

        /// <summary>
        /// Order matters: the view model is added as the "model" resource before
        /// InitializeComponent so the XAML can resolve it while loading. Named controls are handed
        /// over only afterwards, because they exist only once InitializeComponent has run.
        /// </summary>
        public RefundNew()
        {

            // Shield list, shortcut dictionary and key mapping are read once here;
            // TriggerEventByKey refreshes dicShortcut on every key.
            this.lstShieldKey = KeyMapping.Instance.ShieldKey;
            this.dicShortcut = KeyboardManager.Instance.dicKey;
            this.lstMappingKey = KeyMapping.Instance.KeyDownMapping;
            viewModel = new RefundViewModel();
            this.Resources.Add("model", viewModel);
            InitializeComponent();
            viewModel.txtPtypeBox = this.txtPtype;
            viewModel.btnSaveHint = this.btnsaveHint;
            viewModel.dataGrid = this.dataGrid;
            this.DataContext = viewModel;
            // Registers a notice-count action under the key "retailback" for this screen.
            viewModel.RegistNoticCountAction("retailback");
        }

        /// <summary>
        /// Focuses a named TextBox found inside the sender; it does nothing when the sender is not
        /// a UserControl, the name is missing or the element is not a TextBox.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            var c = sender as UserControl;

            if (null != c && c.FindName(txtboxName) != null)
            {
                var txtbox = c.FindName(txtboxName) as TextBox;
                if (txtbox != null)
                    txtbox.Focus();
            }
        }

        /// <summary>
        /// F1 focuses the product box and F2 switches member search to phone before focusing the
        /// member box. Up/Down move the selected product row, but only after SetFocus reports it
        /// could put focus on the grid's selected row.
        /// </summary>
        private void Refund_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                this.SetTextBoxFocus(sender, "txtPtype");
            }
            else if (e.Key == Key.F2)
            {
                var viewModel = this.DataContext as RefundViewModel;
                if (viewModel == null) return;
                viewModel.vipSearchType = VipSeachTypeEnum.Phone;
                this.SetTextBoxFocus(sender, "txtUser");
            }
            else if (e.Key == Key.Up)
            {
                if (!SetFocus(sender)) return;
                var viewModel = this.DataContext as RefundViewModel;
                if (viewModel != null && viewModel.PTypeModelList != null)
                {
                    if (viewModel.PTypeModelList.Count == 0) return;
                    var list = viewModel.PTypeModelList;
                    var count = list.Count;
                    // With no selection, Up wraps to the last item, e.g. index 2 of a three-row
                    // list.
                    if (viewModel.SelectItem == null)
                    {
                        viewModel.SelectItem = viewModel.PTypeModelList[count - 1];
                    }
                    else
                    {
                        var index = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                        // On the first row, or when the selection is not in the list, Up keeps the
                        // selection and only sends focus back to txtPtype.
                        if (index == 0 || index == -1)
                        {
                            this.SetTextBoxFocus(sender, "txtPtype");
                        }
                        else
                        {
                            // Example: with the selection at index 2, Up selects index 1 and focus
                            // returns to the product box.
                            viewModel.SelectItem = viewModel.PTypeModelList[index - 1];
                            this.SetTextBoxFocus(sender, "txtPtype");
                        }
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender)) return;
                var viewModel = this.DataContext as RefundViewModel;
                if (viewModel != null && viewModel.PTypeModelList != null)
                {
                    if (viewModel.PTypeModelList.Count == 0) return;
                    var list = viewModel.PTypeModelList;
                    var count = list.Count;
                    if (viewModel.SelectItem == null)
                    {
                        // With no selection, Down starts at the first row.
                        viewModel.SelectItem = viewModel.PTypeModelList[0];
                    }
                    else
                    {
                        var index = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                        // On the last row, or when the selection is not found, Down keeps the
                        // selection and only refocuses txtPtype.
                        if (index == count - 1 || index == -1)
                        {
                            this.SetTextBoxFocus(sender, "txtPtype");
                        }
                        else
                        {
                            viewModel.SelectItem = viewModel.PTypeModelList[index + 1];
                            this.SetTextBoxFocus(sender, "txtPtype");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when the sender is not a UserControl, has no "dataGrid", the grid itself
        /// is focused, nothing is selected, the selected row's container has not been generated or
        /// has no cell presenter, or its first cell is already focused. Otherwise it focuses that
        /// first cell, or finds no cell container, and returns true.
        /// </summary>
        protected bool SetFocus(Object sender)
        {
            var c = sender as UserControl;
            if (c == null) return false;
            DataGrid dataGrid = c.FindName("dataGrid") as DataGrid;
            if (dataGrid == null) return false;
            if (dataGrid.IsFocused) return false;
            if (dataGrid.SelectedIndex == -1) return false;
            // ContainerFromIndex gives null for rows whose containers have not been generated,
            // which the next check handles.
            DataGridRow dgrow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (dgrow == null) return false;
            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(dgrow);
            if (presenter == null) return false;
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
        /// Depth-first search of the visual tree that returns the first descendant of type T,
        /// checking each child before its subtree, or null when none exists.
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
                    child = GetVisualChild<T>(v);
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }


        /// <summary>
        /// Puts the caret in the product box as soon as the screen loads.
        /// </summary>
        private void Refund_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.txtPtype.Focus();
        }

        /// <summary>
        /// Any key press closes the popup first. Digits, and any key pressed with Shift as the only
        /// modifier, pass through untouched so they can be typed.
        /// </summary>
        private void Refund_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.ClosePop();
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Shift)
            {
                e.Handled = false;
                return;
            }

            string key = e.Key.ToString();
            // Shielded keys are compared by the raw Key name, not lowercased, and are left
            // unhandled rather than swallowed.
            if (lstShieldKey.Contains(key))
            {
                return;
            }

            var viewModel = this.DataContext as RefundViewModel;

            // Any exception thrown while running a shortcut is shown as a tip message instead of
            // propagating out of the key handler.
            try
            {
                if (viewModel == null) return;

                this.TriggerEventByKey(e, viewModel);

            }
            catch (Exception ex)
            {
                TipMessageManager.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Builds a lowercase key string and resolves it, first directly in the shortcut dictionary
        /// and otherwise through KeyDownMapping. A matching KeyAction, searched with the unmapped
        /// string, takes priority over the function-name switch.
        /// </summary>
        private void TriggerEventByKey(KeyEventArgs e, RefundViewModel interViewModel)
        {
            // Restarts the shortcut manager before dicKey is reread, so each key press uses the
            // current shortcut dictionary.
            KeyboardManager.Instance.StartShortcut();
            dicShortcut = KeyboardManager.Instance.dicKey;

            if (dicShortcut == null || dicShortcut.Count == 0)
            {
                return;
            }
            string keys = e.Key.ToString().ToLower(); //按键
            // When Alt is involved WPF reports Key.System, so the real key is taken from
            // SystemKey.
            if (keys.ToLower() == "system")
            {
                keys = e.SystemKey.ToString().ToLower();
            }

            string modifiertKeys = e.KeyboardDevice.Modifiers.ToString();
            // A prefix is added only for exactly one of Control, Alt or Shift; e.g. Ctrl+S becomes
            // "control+s". Combined modifiers such as "Control, Shift" do not match, so the bare
            // key is used.
            if (modifiertKeys == "Control" || modifiertKeys == "Alt" || modifiertKeys == "Shift")
            {
                keys = string.Format("{0}+{1}", modifiertKeys, keys).ToLower();
            }

            Dictionary<string, string> keyMapping = KeyMapping.Instance.KeyDownMapping;


            string newkeys = keys;
            // Example: if "f5" is not a shortcut but maps to "f6" and "f6" is, newkeys becomes
            // "f6"; if either lookup fails the key is left unhandled.
            if (!dicShortcut.ContainsKey(keys))
            {
                if (!keyMapping.Keys.Contains(keys))
                {
                    return;
                }

                newkeys = keyMapping[keys];

                if (!dicShortcut.ContainsKey(newkeys))
                {
                    return;
                }
            }


            // An action matches on its custom Keys when set, otherwise on its DefaultKeys.
            KeyAction find = KeyboardManager.Instance.ShortcutActions
                        .Find(action => string.IsNullOrEmpty(action.Keys) ? (action.DefaultKeys.ToLower() == keys.ToLower()) : (action.Keys.ToLower() == keys.ToLower()));
            string funcNeedHandled = "挂单,取单,要货管理";
            if (find != null)
            {
                // This is a substring test against the comma-joined list, so those functions are
                // swallowed here without running.
                if (funcNeedHandled.Contains(find.Name))
                {
                    e.Handled = true;
                    return;
                }
                // The action is queued on the UI dispatcher, so it runs after this handler has
                // already marked the key handled.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (find.Name == "开单退货")
                    {
                        // "开单退货" is called through ActionArgu with the argument "开单" rather than
                        // through Action.
                        find.ActionArgu("开单");
                    }
                    else
                    {
                        find.Action(this);
                    }
                });
                e.Handled = true;

                return;
            }

            // The fallback uses the mapped key; it only runs when no KeyAction matched the
            // unmapped string.
            ShortcutEntity function = dicShortcut[newkeys];
            switch (function.FunctionName)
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
                    interViewModel.AlterCount("折扣", this.GetType());
                    e.Handled = true;
                    break;
                // This function only swallows the key and calls nothing.
                case "打印上一单":
                    e.Handled = true;
                    break;
                case "移除商品":
                    interViewModel.DeletePtypeCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "重置":
                    interViewModel.ClearPage(false);
                    e.Handled = true;
                    break;

                case "会员选择":
                    interViewModel.SelectVipMemberCommand.Execute(this.GetType());
                    e.Handled = true;
                    break;
                case "移除会员":
                    interViewModel.DeleteVipMemberCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "营业员":
                    interViewModel.OpenEtype("", this.GetType(), false);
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
                case "退货调单":
                    viewModel.RefundLoadBill(this.GetType());
                    e.Handled = true;
                    break;
                case "结算":
                    interViewModel.SaveHint(null,0);
                    e.Handled = true;
                    break;
                case "商品查询":
                    interViewModel.ShortCutPtypeCommand.Execute(this.GetType());
                    e.Handled = true;
                    break;
                case "次卡消费":
                    interViewModel.NumberCardConsumeCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "备注":
                    interViewModel.EditRemark();
                    e.Handled = true;
                    break;
                // Unlike the other cases, these two quantity cases leave e.Handled false, so the
                // key keeps routing after the command runs.
                case "增加数量":
                    interViewModel.AddPTypeCountCommand.Execute(null);
                    break;
                case "减少数量":
                    interViewModel.ReducePTypeCountCommand.Execute(null);
                    break;
            }
        }

        /// <summary>
        /// PLU列显示配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Setting(object sender, RoutedEventArgs e)
        {
            // The selector receives the grid's live column collection and the grid's Tag as its
            // config name.
            ObservableCollection<DataGridColumn> columns = dataGrid.Columns;
            string gridName = dataGrid.Tag.ToString();
            ColumnSelector columnSelector = new ColumnSelector(gridName, columns, arg =>
            {
                if (arg == null)
                {


                    // A null result from the selector puts the caret back in the product box.
                    this.txtPtype.Focus();
                }
            });
            // Shows the selector in a 400×420 popup and refocuses the product box when the popup
            // reports back.
            PopWindowHelperNew.PopWindow(columnSelector, 400, 420, "列配置", arg =>
            {

                this.txtPtype.Focus();
            }, false);


        }

        /// <summary>
        /// Applies the current user's saved column visibility when the grid is created, keyed by
        /// the grid's Tag. Each saved entry is matched to a column whose Header equals its
        /// ColumnName.
        /// </summary>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            DataGrid dgrid = sender as DataGrid;
            var gridName = dgrid.Tag.ToString();
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? ""))
            {
                return;
            }

            var auth = CurrentAuthHelper.CurrentUser;
            // Config is scoped to the current company and user.
            var configDal = new GridConfigDAL(auth.CompanyID, auth.UserID);
            var configList = configDal.GetGridConfigModels(dgrid.Tag.ToString());
            if (configList != null)
            {
                configList.ToList().ForEach(item =>
                {
                    DataGridColumn column = dgrid.Columns.FirstOrDefault(column1 => column1.Header.Equals(item.ColumnName));
                    if (column != null)
                    {
                        column.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
                // Runs only when a config list was returned, so the defaults below apply only
                // alongside saved settings.
                ConfigColumnHeader(dgrid, configList);
            }
        }

        /// <summary>
        /// 配置Plu默认的列表头信息
        /// </summary>
        /// <param name="dgrid"></param>
        private void ConfigColumnHeader(DataGrid dgrid, IList<GridConfigEntity> configList)
        {
            GridConfigEntity geHeaderPtypeNO = configList.FirstOrDefault(x => x.ColumnName == "商品编号");
            if (geHeaderPtypeNO == null)
            {
                DataGridColumn column = dgrid.Columns.FirstOrDefault(column1 => column1.Header.Equals("商品编号"));
                column.Visibility = Visibility.Collapsed;
            }
            geHeaderPtypeNO = configList.FirstOrDefault(x => x.ColumnName == "规格");
            if (geHeaderPtypeNO == null)
            {
                DataGridColumn column = dgrid.Columns.FirstOrDefault(column1 => column1.Header.Equals("规格"));
                column.Visibility = Visibility.Collapsed;
            }
            geHeaderPtypeNO = configList.FirstOrDefault(x => x.ColumnName == "型号");
            if (geHeaderPtypeNO == null)
            {
                DataGridColumn column = dgrid.Columns.FirstOrDefault(column1 => column1.Header.Equals("型号"));
                column.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// Drops the last character of the TextBox and puts the caret at the new end, e.g. "abc"
        /// becomes "ab" with SelectionStart 2.
        /// </summary>
        void SetTxtType(Object sender)
        {
            var txt = sender as TextBox;
            var a = txt.Text.Length - 1;
            txt.Text = txt.Text.Substring(0, txt.Text.Length - 1);

            txt.SelectionStart = a;
        }



        private void txtPtype_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Default gap: 1.55 min plus 50 ms minus 60 ms, about 92.99 s, far above the 5 ms
            // threshold. Unless the offset-3 branch below replaces it, the timer stays off.
            this.timetimenext = DateTime.Now.AddMilliseconds(50) - DateTime.Now.AddMinutes(-1.55) - TimeSpan.FromMilliseconds(60);
            // Only the first change in the event is inspected; offset 0 means the edit starts at
            // the first character position.
            if (e.Changes.ElementAt(0).Offset == 0)
            {
                this.time = DateTime.Now;
            }
            if (e.Changes.ElementAt(0).Offset == 3)
            {
                this.timenext = DateTime.Now;
                // The gap runs from the last offset-0 change to this offset-3 change.
                this.timetimenext = timenext - time;
            }
            // TimeSpan.TotalMilliseconds is the whole duration of the gap, so a gap of 1.003 s
            // does not count as below 5 and does not start the timer.
            if (this.timetimenext.TotalMilliseconds < 5)
            {
                if (this.timer.Enabled == false)
                {
                    this.timer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the shield list on each key press from every shortcut key plus its
        /// KeyDownMapping target, so shortcuts do not also act as input in the product box.
        /// </summary>
        private void txtPtype_KeyDown(object sender, KeyEventArgs e)
        {
            List<string> lstShieldKey = new List<string>();
            List<string> lstKey = KeyboardManager.Instance.dicKey.Keys.ToList();

            lstShieldKey.AddRange(lstKey);

            foreach (var item in lstKey)
            {
                if (lstMappingKey.ContainsKey(item))
                {
                    lstShieldKey.Add(lstMappingKey[item]);
                }
            }

            // Digits always reach the text box, even if they are configured as shortcuts.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9))
            {
                e.Handled = false;
                return;
            }

            if (e.Key == Key.Add || e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                //如果屏蔽此键会导致输入法启动、
                //比如：核-F10
                //如果不屏蔽此键，
                //比如：采-+
                //会导致进入键盘记录

                e.Handled = true;
                return;
            }

            // Both Key and SystemKey are checked, so Alt-combos reported as Key.System can be
            // shielded too.
            string keyString = e.Key.ToString().ToLower();
            string systemKeyString = e.SystemKey.ToString().ToLower();

            // Only bare key names can match here; entries such as "control+s" never equal a single
            // lowercase key name.
            if (lstShieldKey.Contains(keyString) || lstShieldKey.Contains(systemKeyString))
            {
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Both this handler and Button_Click toggle the same popup, which ClosePop closes on the
        /// next key press.
        /// </summary>
        private void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            this.pop.IsOpen = !this.pop.IsOpen;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.pop.IsOpen = !this.pop.IsOpen;
        }

        /// <summary>
        /// Shows a placeholder notice and performs no action.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TipMessageManager.ShowMessage("此功能即将开放。。。");
        }

        /// <summary>
        /// Closes the popup only if it is open; PreviewKeyDown calls this on every key.
        /// </summary>
        public void ClosePop()
        {
            if (this.pop.IsOpen == true)
            {
                this.pop.IsOpen = false;
            }
        }

        /// <summary>
        /// Typing while focus is anywhere else on the screen pulls focus into the product box;
        /// input already aimed at txtPtype is left alone.
        /// </summary>
        private void UserControl_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            string a = e.Text;
            if (e.OriginalSource == this.txtPtype) return;
            this.txtPtype.Focus();
        }
    }
}
