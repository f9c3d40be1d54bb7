/*
 * Code-behind for the retail billing screen. It builds an intercepted MainViewModel proxy, hands
 * it the product box, the settle-hint button and the grid, and routes keyboard input to it. Key
 * presses flow from Main_PreviewKeyDown into TriggerEventByRealKey, which resolves the key against
 * the shortcut table and the key mapping. It then runs either a registered KeyAction or a
 * view-model command. txtPtype_KeyDown keeps those same keys out of the product box, while
 * txtPtype_TextChanged times the first characters typed and, for very fast input, lets a one-shot
 * timer submit the code.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Keyboard;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Business;
using GalaSoft.MvvmLight;
using Welrera.Retail.BillPlugin.Aop;
using Welrera.Retail.Common.Aop;
using Castle.DynamicProxy;
using Welrera.Retail.BillPlugin.ViewModel;

namespace Welrera.Retail.BillPlugin.View {
    /// <summary>
    /// Interaction logic for MainNew.xaml
    /// </summary>
    public partial class MainNew : UserControl {
        /// <summary>
        /// Shortcut table keyed by lower-case key text; it is re-read from KeyboardManager on every
        /// dispatch in TriggerEventByRealKey.
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;
        /// <summary>
        /// Key names that Main_PreviewKeyDown drops without dispatch, except ImeProcessed, which is
        /// swapped for the key the IME consumed.
        /// </summary>
        private List<string> lstShieldKey = null;
        /// <summary>
        /// Key-to-alias mapping, used by txtPtype_KeyDown to add alias names to the keys the
        /// product box swallows.
        /// </summary>
        private Dictionary<string, string> lstMappingKey = null;
        /// <summary>
        /// One-shot WinForms timer: txtPtype_TextChanged enables it for fast input, and its Tick
        /// handler disables it after submitting, so each burst submits once.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private MainViewModel viewModel;
        public MainNew() {
            //初始化一些配置
            lstShieldKey = KeyMapping.Instance.ShieldKey;
            dicShortcut = KeyboardManager.Instance.dicKey;
            lstMappingKey = KeyMapping.Instance.KeyDownMapping;
            var baseinterceptor = new RetailBaseViewModelInterceptor();
            var permissionInterceptor = new PermissionInterceptor();
            var generator = new ProxyGenerator();
            // Castle DynamicProxy subclasses MainViewModel so calls to its virtual members pass
            // through the base and permission interceptors, in that order.
            var model = generator.CreateClassProxy<MainViewModel>(baseinterceptor, permissionInterceptor);
            // Added before InitializeComponent so resource lookups for "model" made while the XAML
            // loads can find it.
            Resources.Add("model", model);
            InitializeComponent();
            // The named controls exist only after InitializeComponent, so the model receives them
            // here.
            model.txtPtypeBox = txtPtype;
            model.btnSaveHint = btnsaveHint;
            model.dataGrid = dataGrid;
            DataContext = model;
            model.RegistNoticCountAction("retail");
            // 10 ms delay between the fast-input detection and the submit.
            timer.Interval = 10;
            timer.Tick += (ticksender, ticke) =>
                {
                    MainViewModel viewModel = DataContext as MainViewModel;
                    // Submits the typed code with the argument "et", then switches itself off so
                    // it fires once per enable.
                    viewModel.EnterPtypCodeeCommand.Execute("et");
                    timer.Enabled = false;
                };
        }
        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            // Undoes any insertion that leaves the box unparsable as a double and puts the caret
            // back where the insertion began. For example, typing "a" after "12" gives "12a",
            // which fails TryParse, so the box returns to "12"; a lone "-" also fails and is
            // removed. Pure deletions are never undone.
            TextBox t = sender as TextBox;
            TextChange[] change = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(change, 0);
            int offset = change[0].Offset;
            if (change[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(t.Text, out num))
                {
                    t.Text = t.Text.Remove(offset, change[0].AddedLength);
                    t.Select(offset, 0);
                }
            }
            if (string.IsNullOrWhiteSpace(t.Text))
            {
                t.Text = "";
            }
        }

        private void SetTextAndSelection(string text, TextBox textbox)
        {
            // The caret goes to the end of the new text, e.g. "123" puts it at index 3.
            var index = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = index;
        }
        /// <summary>
        /// 在后台控制快捷键绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_PreviewKeyDown(object sender, KeyEventArgs e) {
            
            // Digit keys on both rows are left for the focused control and are never treated as
            // shortcuts.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9) {
                e.Handled = false;
                return;
            }
            // Only a pure Shift modifier is let through; Shift combined with Control or Alt
            // continues to the shortcut lookup.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift) {
                e.Handled = false;
                return;
            }

            string realKey = e.Key.ToString();

            // Shielded keys are ignored, except that under an IME the placeholder ImeProcessed is
            // replaced by the key the IME actually received, which is then dispatched.
            if (lstShieldKey.Contains(realKey)) {
                if (realKey == Key.ImeProcessed.ToString()) {
                    realKey = e.ImeProcessedKey.ToString();
                } else {
                    return;
                }
            }

            var model = DataContext as MainViewModel;
            // Any exception from a shortcut handler is shown as a tip message instead of leaving
            // the key event.
            try {
                if (model == null) {
                    return;
                }
                TriggerEventByRealKey(e, model, realKey);
            } catch (Exception ex) {
                TipMessageManager.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        ///优先后台处理，在处理前台
        /// </summary>
        private void TriggerEventByRealKey(System.Windows.Input.KeyEventArgs e, MainViewModel mainViewModel, string realKey) {
            // The manager is started and the table re-read on every key, so the local copy follows
            // whatever the manager currently holds; with a null or empty table nothing is handled.
            KeyboardManager.Instance.StartShortcut();
            dicShortcut = KeyboardManager.Instance.dicKey;
            List<KeyAction> shortcutActions = KeyboardManager.Instance.ShortcutActions;
            if (dicShortcut == null || dicShortcut.Count == 0) {
                return;
            }
            realKey = realKey.ToLower();

            // With Alt held, WPF reports Key.System and puts the real key in SystemKey, so the
            // name is taken from there.
            if (realKey == "system") {
                realKey = e.SystemKey.ToString().ToLower();
            }
            // A single modifier is prefixed, e.g. Control with S gives "control+s"; combined
            // modifiers format as "Control, Shift", match none of the three names, and leave the
            // key unprefixed.
            var modelKey = e.KeyboardDevice.Modifiers.ToString();
            if (modelKey == "Control" || modelKey == "Alt" || modelKey == "Shift")
                realKey = string.Format("{0}+{1}", modelKey, realKey).ToLower();
            var mapping = KeyMapping.Instance.KeyDownMapping;
            var keyName = realKey;
            // A direct hit uses realKey as is. Otherwise the mapping turns realKey into an alias,
            // which must itself be in the table, or the key is not handled.
            if (!dicShortcut.ContainsKey(realKey)) {
                if (!mapping.Keys.Contains(realKey))
                    return;
                keyName = mapping[realKey];
                if (!dicShortcut.ContainsKey(keyName)) {
                    return;
                }
            }
            // Registered actions match on the raw realKey, not the mapped alias; a user-set Keys
            // value takes precedence over DefaultKeys.
            var find = shortcutActions.Find(action => {
                if (!string.IsNullOrEmpty(action.Keys)) {
                    return action.Keys.ToLower() == realKey.ToLower();
                } else {
                    return action.DefaultKeys.ToLower() == realKey.ToLower();
                }
            });
            if (find != null) {
                // Runs on the UI thread; the return-order action gets "退货" through its argument
                // delegate, and any other action receives this view.
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    if (find.Name == "开单退货") {
                        find.ActionArgu("退货");
                    } else {
                        find.Action.Invoke(this);
                    }
                });
                e.Handled = true;
                return;
            }
            // Reached only when no registered action matched; keyName is the direct key or its
            // alias, both checked present above.
            var shortcut = dicShortcut[keyName];
            switch (shortcut.FunctionName) {
                case "数量":
                    mainViewModel.AlterCount("数量", null);
                    e.Handled = true;
                    break;
                case "单价":
                    mainViewModel.AlterCount("单价", null);
                    e.Handled = true;
                    break;
                case "折扣":
                    mainViewModel.AlterCount("折扣", null);
                    e.Handled = true;
                    break;
                case "打印上一单":
                    mainViewModel.PrintLastOrderCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "移除商品":
                    mainViewModel.DeletePtypeCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "重置":
                    mainViewModel.ClearPage(false);
                    e.Handled = true;
                    break;
                case "会员选择":
                    mainViewModel.SelectVipMemberCommand.Execute(GetType());
                    e.Handled = true;
                    break;
                case "移除会员":
                    mainViewModel.DeleteVipMemberCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "营业员":
                    mainViewModel.OpenEtype(mainViewModel.PtypeStr, null, false);
                    e.Handled = true;
                    break;
                case "整单折扣":
                    mainViewModel.OpenOrderDiscount.Execute(GetType());
                    e.Handled = true;
                    break;
                case "优惠":
                    mainViewModel.OpenOrderPreference.Execute(GetType());
                    e.Handled = true;
                    break;
                case "结算":
                    mainViewModel.SaveHintCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "商品查询":
                    mainViewModel.ShortCutPtypeCommand.Execute(GetType());
                    e.Handled = true;
                    break;
                case "次卡消费":
                    mainViewModel.NumberCardConsumeCommand.Execute(null);
                    e.Handled = true;
                    break;
                case "赠送":
                    mainViewModel.GiveawayCommand.Execute(GetType());
                    e.Handled = true;
                    break;
                case "备注":
                    mainViewModel.EditRemark();
                    e.Handled = true;
                    break;
                // The two count keys set no Handled here; the check below marks them handled.
                case "增加数量":
                    mainViewModel.AddPTypeCountCommand.Execute(null);
                    break;
                case "减少数量":
                    mainViewModel.ReducePTypeCountCommand.Execute(null);
                    break;
            }
            // Any non-null table entry is marked handled, including function names not listed in
            // the switch, so the key does not reach the focused control.
            if (shortcut != null) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Looks the name up in the sender's name scope and focuses it only if it is a TextBox; a
        /// non-UserControl sender or an unknown name does nothing.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName) {
            UserControl main = sender as UserControl;

            if (main == null)
                return;

            if (main.FindName(txtboxName) == null)
                return;

            TextBox txt = main.FindName(txtboxName) as TextBox;

            if (txt != null)
                txt.Focus();
        }

        private void Main_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs e) {
            if (e.Key == Key.F1) {
                SetTextBoxFocus(sender, "txtPtype");
            } else if (e.Key == Key.F2) {
                MainViewModel model = DataContext as MainViewModel;
                if (model == null) return;
                // F2 switches member search to phone number before focusing the member box.
                model.vipSearchType = VipSeachTypeEnum.Phone;
                SetTextBoxFocus(sender, "txtUser");
            } else if (e.Key == Key.Up) {
                // SetFocus moves focus into the selected grid row; when it returns false (grid
                // already focused, nothing selected, or cell already focused) the arrow does
                // nothing here.
                if (!SetFocus(sender))
                    return;
                MainViewModel model = DataContext as MainViewModel;
                if (model == null || model.PTypeModelList == null || model.PTypeModelList.Count == 0)
                    return;
                int count = model.PTypeModelList.Count;

                // With no selection, Up picks the last line. Otherwise it moves one line up and
                // hands focus back to the product box, staying put at the first line or when the
                // selection is not in the list.
                if (model.SelectItem == null) {
                    model.SelectItem = model.PTypeModelList[count - 1];
                } else {
                    int index = model.PTypeModelList.IndexOf(model.SelectItem);

                    if (index == 0 || index == -1) {
                        SetTextBoxFocus(sender, "txtPtype");
                    } else {
                        model.SelectItem = model.PTypeModelList[index - 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            } else if (e.Key == Key.Down) {
                if (!SetFocus(sender))
                    return;
                MainViewModel model = DataContext as MainViewModel;
                if (model == null || model.PTypeModelList == null || model.PTypeModelList.Count == 0)
                    return;
                int count = model.PTypeModelList.Count;

                // Down mirrors Up: with no selection it picks the first line, and at the last line
                // or with an unknown item it only refocuses the product box.
                if (model.SelectItem == null) {
                    model.SelectItem = model.PTypeModelList[0];
                } else {
                    int index = model.PTypeModelList.IndexOf(model.SelectItem);

                    if (index == count - 1 || index == -1) {
                        SetTextBoxFocus(sender, "txtPtype");
                    } else {
                        model.SelectItem = model.PTypeModelList[index + 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            }
        }

        private void Main_OnLoaded(object sender, RoutedEventArgs e) {
            txtPtype.Focus();
        }

        private void Header_Setting(object sender, RoutedEventArgs e) {

            ObservableCollection<DataGridColumn> columns = dataGrid.Columns;
            string gridName = dataGrid.Tag.ToString();
            // Opens a 400 by 420 column-selector popup for this grid. The popup callback refocuses
            // the product box, as does the selector's callback when it passes null.
            ColumnSelector columnSelector = new ColumnSelector(gridName, dataGrid.Columns,
                arg => {
                    if (arg == null) {
                        txtPtype.Focus();
                    }
                });
            Welrera.Retail.Common.Helper.PopWindowHelperNew.PopWindow(columnSelector, 400, 420, "列配置", arg => {
                txtPtype.Focus();
            }, false, null);
              
        }

        /// <summary>
        /// Moves focus to the first cell of the grid's selected row and returns true. It returns
        /// false without moving focus when the sender is not a UserControl, has no "dataGrid", the
        /// grid itself has focus, nothing is selected, the row container is not generated, or that
        /// cell already has focus. If the cell is not found it still returns true.
        /// </summary>
        protected bool SetFocus(object sender) {
            UserControl main = sender as UserControl;
            if (main == null)
                return false;

            DataGrid dataGrid = main.FindName("dataGrid") as DataGrid;
            if (dataGrid == null)
                return false;

            if (dataGrid.IsFocused)
                return false;

            if (dataGrid.SelectedIndex == -1)
                return false;

            // Get the DataGridRow corresponding to the DataGrid row that contains the active cell.
            DataGridRow dataGridRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (dataGridRow == null)
                return false;

            // Then find the child DataGridCellsPresenter from the DataGridRow.
            System.Windows.Controls.Primitives.DataGridCellsPresenter cellsPresenter = GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(dataGridRow);
            if (cellsPresenter == null)
                return false;

            DataGridCell dataGridCell = cellsPresenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;

            if (dataGridCell != null) {
                if (dataGridCell.IsFocused) {
                    return false;
                }
                dataGridCell.Focus();
            }
            return true;
        }

        /// <summary>
        /// Depth-first, pre-order search: each child is tested before its own descendants, and the
        /// first match ends the loop; null when the subtree holds no T.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual {
            T childItem = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++) {
                var child = (Visual)VisualTreeHelper.GetChild(parent, i);
                childItem = child as T;

                if (childItem == null)
                    childItem = GetVisualChild<T>(child);

                if (childItem != null)
                    break;
            }

            return childItem;
        }

        /// <summary>
        /// Applies saved column visibility for the current company and user, keyed by the grid's
        /// Tag; a grid with no Tag keeps its XAML columns.
        /// </summary>
        private void dataGrid_Initialized(object sender, EventArgs e) {
            DataGrid dgrid = sender as DataGrid;
            //添加根据表格配置的功能
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? "")) {
                return;
            }
            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            GridConfigDAL dal = new GridConfigDAL(curUser.CompanyID, curUser.UserID);
            IList<GridConfigEntity> list = dal.GetGridConfigModels(dgrid.Tag.ToString());
            if (list != null) {
                list.ToList().ForEach(item => {
                    // A column whose header does not equal any saved column name keeps its current
                    // visibility.
                    DataGridColumn databean = dgrid.Columns.FirstOrDefault(column => column.Header.Equals(item.ColumnName));
                    if (databean != null) {
                        databean.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }

        private void txtPtype_KeyDown(object sender, KeyEventArgs e) {
            // Rebuilt on each key press from the current shortcut table, plus the mapped value of
            // every shortcut key that is also a mapping key.
            List<string> keyList = new List<string>();//收集所有快捷键
            List<string> keysList = Welrera.Retail.Common.Keyboard.KeyboardManager.Instance.dicKey.Keys.ToList();
            keyList.AddRange(keysList);
            foreach (string str in keysList) {
                if (lstMappingKey.ContainsKey(str)) {
                    keyList.Add(lstMappingKey[str]);
                }
            }
            // Digits type normally into the product box.
            if (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 || e.Key >= Key.D0 && e.Key <= Key.D9) {
                e.Handled = false;
                return;
            }
            if ((e.Key == System.Windows.Input.Key.Add) ||
                (e.Key == System.Windows.Input.Key.Subtract)
                || e.Key == System.Windows.Input.Key.OemMinus) {     // 限定作用的按键为正负号和减号 
                e.Handled = true;
            } else {
                // Keys whose lower-case name (e.g. "f5") is a shortcut or alias are swallowed so
                // they do not type into the product box; combined names such as "control+s" never
                // match this bare name.
                if (keyList.Contains(e.Key.ToString().ToLower()) || keyList.Contains(e.SystemKey.ToString().ToLower())) {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Timestamps of the first and fourth character, used to measure how fast the code was
        /// entered.
        /// </summary>
        DateTime time;
        DateTime timenext;
        TimeSpan timetimenext;//扫码平率太（收银员）高，敲击键盘平率有时候太快

        private void txtPtype_TextChanged(object sender, TextChangedEventArgs e) {
            // Default for each change: 50 ms minus (-93 s + 60 ms), about 92.99 s, so the timer
            // stays off unless the offset-3 branch below measures a shorter gap.
            timetimenext= DateTime.Now.AddMilliseconds(50) - DateTime.Now.AddMinutes(-1.55).AddMilliseconds(60);
            // A change at offset 0 (first character) starts the clock, and one at offset 3 (fourth
            // character) measures the gap; e.g. 3 ms from first to fourth character starts the
            // timer.
            if (e.Changes.ElementAt(0).Offset == 0) {
                time = DateTime.Now;//
            }
            if (e.Changes.ElementAt(0).Offset == 3) {
                timenext = DateTime.Now;
                timetimenext = timenext - time;
            }
            // TotalMilliseconds covers the whole interval, so 1.003 s does not count as below 5.
            if (timetimenext.TotalMilliseconds < 5) {//定时器触发，处理超快输入的情况。主要处理手动修改,要卡住
                // Enabling only when idle keeps a single pending submit per burst.
                if(!timer.Enabled) {
                    timer.Enabled = true;
                }
            }
        }

        private void MoreButton_Click(object sender, RoutedEventArgs e) {
            // Toggles the popup; Button_Click does the same.
            pop.IsOpen = !pop.IsOpen;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            pop.IsOpen = !pop.IsOpen;
        }

        //接口占位
        private void Button_Click_1(object sender, RoutedEventArgs e) {
            TipMessageManager.ShowMessage("此功能即将开放...");
        }

        /// <summary>
        /// Lets other code close the popup without the risk of toggling it open.
        /// </summary>
        public void ClosePop() {
            if (pop.IsOpen) {
                pop.IsOpen = false;
            }
        }

        /// <summary>
        /// Text input that starts outside the product box pulls focus back to it, so later
        /// keystrokes land there.
        /// </summary>
        protected void billWin_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            string temp = e.Text;
            if (!(e.OriginalSource == txtPtype)) {
                txtPtype.Focus();
            }
        }
    }
}
