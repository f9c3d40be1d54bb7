/*
 * Code-behind for a touch-style retail billing screen that builds an intercepted MainViewModel,
 * turns key presses into shortcut actions, moves the row selection in the product grid and spots
 * very fast typing in the product box. Key presses reach Main_PreviewKeyDown, which normalises the
 * key into a lowercase string, optionally with a modifier prefix. TriggerEventByRealKey then looks
 * that string up in KeyboardManager's configured shortcuts and KeyMapping's alias table. The match
 * either runs a custom ShortcutAction on the UI dispatcher or calls the matching view-model
 * command. Key-up events handle count changes and arrow navigation, and a one-shot timer executes
 * the product-code command once TextChanged decides the input came quickly enough.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.Aop;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight.Threading;

using Welrera.Retail.Common.Aop;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// MainTouch.xaml 的交互逻辑
    /// </summary>
    public partial class MainTouch
    {
        /// <summary>
        /// Order matters here: the proxy is registered in Resources before InitializeComponent, so
        /// it is already present while the XAML loads. The named controls handed to the view model
        /// only exist after InitializeComponent has run.
        /// </summary>
        public MainTouch()
        {
            // Snapshots of the shortcut configuration. TriggerEventByRealKey re-reads dicShortcut
            // on every key press, so this copy of it is only a starting value.
            this.lstShieldKey = KeyMapping.Instance.ShieldKey;
            this.dicShortcut = KeyboardManager.Instance.dicKey;
            this.lstMappingKey = KeyMapping.Instance.KeyDownMapping;

            // Castle DynamicProxy subclasses MainViewModel and routes its virtual members through
            // these two interceptors in the given order. Members that are not virtual bypass them.
            var rbv = new RetailBaseViewModelInterceptor();
            var permission = new PermissionInterceptor();

            var pg = new ProxyGenerator();
            var mvm = pg.CreateClassProxy<MainViewModel>(rbv, permission);
            this.Resources.Add("model", mvm);

            this.InitializeComponent();
            mvm.txtPtypeBox = txtPtype;
            mvm.btnSaveHint = btnsaveHint;
            mvm.dataGrid = dataGrid;
            this.DataContext = mvm;

            // Registers the view model's notice-count action under the key "retail".
            mvm.RegistNoticCountAction("retail");

            // One-shot scan timer. After it is enabled, the first tick runs EnterPtypCodeeCommand
            // with "et" and then disables itself, so each enabling produces at most one execution
            // about 10 ms later.
            timer.Interval = 10;
            timer.Tick += (ticksender, ticke) =>
            {
                MainViewModel mainViewModel = this.DataContext as MainViewModel;
                mainViewModel.EnterPtypCodeeCommand.Execute("et");
                timer.Enabled = false;
            };

        }

        #region 字段

        private DateTime time;//t1：第一个数字开始录入的时间

        private DateTime timenext;//t2：检测器检测到最后一位数字时的时间

        private TimeSpan timetimenext;//t1和t2的时间差

        private List<string> lstShieldKey = null;//需要屏蔽的按键

        /// <summary>
        /// Alias table from KeyMapping, mapping a key string to another key string.
        /// txtPtype_KeyDown uses it so that aliases of configured shortcut keys are also kept out
        /// of the product box.
        /// </summary>
        private Dictionary<string, string> lstMappingKey = null;

        /// <summary>
        /// 快捷键对象
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;

        /// <summary>
        /// 扫码定时器
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        #endregion

        #region Touchkey

        /// <summary>
        /// TextChanged handler that accepts an insertion only when the whole text still parses as a
        /// double. Example: the box holds "12" and "a" is typed at offset 2, giving "12a", which
        /// fails to parse, so those added characters are removed and the caret goes back to offset
        /// 2.
        /// </summary>
        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            var block = sender as TextBox;
            var changelist = new TextChange[e.Changes.Count];

            e.Changes.CopyTo(changelist, 0);

            // Only the first change in the event is examined. Its offset and added length identify
            // the span to strip.
            int offset = changelist[0].Offset;
            if (changelist[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(block.Text, out num))
                {
                    //Text is not a number.
                    block.Text = block.Text.Remove(offset, changelist[0].AddedLength);
                    block.Select(offset, 0);
                }
            }

            // Text that is only whitespace is reset to an empty string.
            if (string.IsNullOrWhiteSpace(block.Text)) block.Text = "";
        }

        /// <summary>
        /// Replaces the text and puts the caret after the last character. For example, "123" gives
        /// SelectionStart 3.
        /// </summary>
        private void SetTextAndSelection(string text, TextBox textbox)
        {
            int pos = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = pos;
        }

        /// <summary>
        /// Digit keys from the main row and the number pad, and any key pressed with Shift alone,
        /// are left unhandled. This lets them reach the focused control as plain input instead of
        /// being treated as shortcuts.
        /// </summary>
        private void Main_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9))
            {
                e.Handled = false;
                return;
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Shift)
            {
                e.Handled = false;
                return;
            }

            string realKey = e.Key.ToString();
            // Shielded keys are ignored, with one exception. ImeProcessed stands for a key
            // swallowed by the input method, so the underlying ImeProcessedKey is used in its
            // place and matching continues.
            if (lstShieldKey.Contains(realKey))
            {
                if (realKey == "ImeProcessed")
                {
                    realKey = e.ImeProcessedKey.ToString();
                }
                else
                {
                    return;
                }
            }

            MainViewModel mainViewModel = this.DataContext as MainViewModel;
            try
            {
                // The DataContext is the proxied MainViewModel set in the constructor. If it is
                // missing, nothing happens.
                if (mainViewModel == null) return;
                TriggerEventByRealKey(e, mainViewModel, realKey);

            }
            catch (Exception ex)
            {
                // Any exception raised while dispatching a shortcut is shown to the user as a
                // message rather than escaping the key handler.
                TipMessageManager.ShowMessage(ex.Message);
            }
        }

        /// <summary>
        /// Resolves the normalised key string to a shortcut. A ShortcutAction whose Keys (or
        /// DefaultKeys, when Keys is empty) equals the key string takes priority and runs on the UI
        /// dispatcher. Otherwise the configured ShortcutEntity's FunctionName chooses a fixed
        /// view-model call.
        /// </summary>
        private void TriggerEventByRealKey(KeyEventArgs e, MainViewModel mainViewModel, string realKey)
        {
            /* 快捷键说明 别人可以把按钮移除 改快捷键 但他们不能把改变系统默认的快捷键
             * 修改数量 数量键
             * 修改单价 单价键
             * 修改折扣 折扣键
             */

            KeyboardManager.Instance.StartShortcut();

            // StartShortcut is called before dicKey and ShortcutActions are read, and the field is
            // overwritten with the current table on every key press.
            dicShortcut = KeyboardManager.Instance.dicKey;
            var ShortcutActions = KeyboardManager.Instance.ShortcutActions;

            // Without configured shortcuts no key is handled, custom actions included.
            if (dicShortcut == null || dicShortcut.Count == 0)
            {
                return;
            }

            realKey = realKey.ToLower();

            // Keys pressed together with Alt arrive as Key.System, and the real key is in
            // SystemKey. For example, Alt+S reports Key.System with SystemKey S.
            if (realKey == Key.System.ToString().ToLower())
            {
                realKey = e.SystemKey.ToString().ToLower();
            }

            // The prefix is added only when exactly one of Control, Alt or Shift is held. With
            // Ctrl and F3 the string becomes "control+f3". With Ctrl+Alt the Modifiers text is
            // "Control, Alt", which matches none of these, so only the bare key is used.
            string modifierKey = e.KeyboardDevice.Modifiers.ToString();
            if (modifierKey == ModifierKeys.Control.ToString()
                || modifierKey == ModifierKeys.Alt.ToString()
                || modifierKey == ModifierKeys.Shift.ToString())
            {
                realKey = string.Format("{0}+{1}", modifierKey, realKey).ToLower();
            }

            Dictionary<string, string> mappingKeyDic = KeyMapping.Instance.KeyDownMapping;
            // hasFoundKey starts as the pressed key. If that key is not configured, it is replaced
            // by its alias from KeyDownMapping, and the alias must itself be configured or the key
            // is ignored.
            string hasFoundKey = realKey;
            //当前的配置键盘上没有启用 
            if (!dicShortcut.ContainsKey(realKey))
            {
                var mappingKeys = mappingKeyDic.Keys;
                if (!mappingKeys.Contains(realKey))
                {
                    return;
                }
                hasFoundKey = mappingKeyDic[realKey];
                if (!dicShortcut.ContainsKey(hasFoundKey))
                {
                    return;
                }
            }


            // The custom-action search compares against realKey, the string actually pressed, not
            // the alias held in hasFoundKey.
            var find = ShortcutActions.Find(action =>
            {
                if (!string.IsNullOrEmpty(action.Keys))
                {
                    return action.Keys.ToLower() == realKey.ToLower();

                }
                else
                {
                    return action.DefaultKeys.ToLower() == realKey.ToLower();
                }
            });

            if (find != null)
            {
                // CheckBeginInvokeOnUI runs the action straight away on the UI thread, or queues
                // it when called from another thread. Handled is set in either case, so the key is
                // consumed even before a queued action runs.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // The action with this name is started through ActionArgu with the
                        // argument "退货"; every other action receives this view through Action.
                        if (find.Name == "开单退货")
                        {
                            find.ActionArgu.Invoke("退货");
                        }
                        else
                        {
                            find.Action.Invoke(this);
                        }
                    });
                e.Handled = true;
                return;
            }

            // Reached only when hasFoundKey is present in dicShortcut, so this indexer lookup
            // cannot miss. A FunctionName not listed below leaves e.Handled false, and the key
            // carries on to other handlers.
            ShortcutEntity shortEntity = dicShortcut[hasFoundKey];
            switch (shortEntity.FunctionName)
            {
                case "数量":
                    {
                        // The same AlterCount entry point serves the quantity, unit-price and
                        // discount shortcuts, with the function name as the first argument.
                        mainViewModel.AlterCount("数量", null);
                        e.Handled = true;
                    }
                    break;
                case "单价":
                    {
                        mainViewModel.AlterCount("单价", null);
                        e.Handled = true;
                    }
                    break;
                case "折扣":
                    {
                        mainViewModel.AlterCount("折扣", null);
                        e.Handled = true;
                    }
                    break;
                case "打印上一单":
                    {
                        mainViewModel.PrintLastOrderCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case "移除商品":
                    {
                        mainViewModel.DeletePtypeCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "重置":
                    {
                        mainViewModel.ClearPage(false);
                        e.Handled = true;
                    }
                    break;

                case "会员选择":
                    {
                        // Several commands receive this view's Type as their parameter, while
                        // others receive null.
                        mainViewModel.SelectVipMemberCommand.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "移除会员":
                    {
                        mainViewModel.DeleteVipMemberCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "营业员":
                    {
                        // Opens the employee selection using the view model's current PtypeStr.
                        mainViewModel.OpenEtype(mainViewModel.PtypeStr, null, false);
                        e.Handled = true;
                    }
                    break;

                case "整单折扣":
                    {
                        mainViewModel.OpenOrderDiscount.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;
                case "优惠":
                    {
                        mainViewModel.OpenOrderPreference.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;
                case "结算":
                    {
                        mainViewModel.SaveHintCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case "商品查询":
                    {
                        mainViewModel.ShortCutPtypeCommand.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;
                case "次卡消费":
                    {
                        mainViewModel.NumberCardConsumeCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "赠送":
                    {
                        mainViewModel.GiveawayCommand.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "备注":
                    {
                        mainViewModel.EditRemark();
                        e.Handled = true;
                    }
                    break;

            }
        }

        /// <summary>
        /// Performs the same resolution as TriggerEventByRealKey, except the key comes straight
        /// from e.Key, so there is no IME substitution. Its switch also has no case for 赠送 or 备注,
        /// so those functions leave the key unhandled on this path.
        /// </summary>
        private void TriggerEventByKey(KeyEventArgs e, MainViewModel mainViewModel)
        {
            /* 快捷键说明 别人可以把按钮移除 改快捷键 但他们不能把改变系统默认的快捷键
             * 修改数量 数量键
             * 修改单价 单价键
             * 修改折扣 折扣键
             */
            KeyboardManager.Instance.StartShortcut();

            dicShortcut = KeyboardManager.Instance.dicKey;
            var ShortcutActions = KeyboardManager.Instance.ShortcutActions;

            if (dicShortcut == null || dicShortcut.Count == 0)
            {
                return;
            }

            string key = e.Key.ToString().ToLower();

            if (key.ToLower() == Key.System.ToString().ToLower())
            {
                key = e.SystemKey.ToString().ToLower();
            }

            string modifierKey = e.KeyboardDevice.Modifiers.ToString();
            if (modifierKey == ModifierKeys.Control.ToString() || modifierKey == ModifierKeys.Alt.ToString() || modifierKey == ModifierKeys.Shift.ToString())
            {
                key = string.Format("{0}+{1}", modifierKey, key).ToLower();
            }

            Dictionary<string, string> mappingKeyDic = KeyMapping.Instance.KeyDownMapping;
            string hasFoundKey = key;
            //当前的配置键盘上没有启用 
            if (!dicShortcut.ContainsKey(key))
            {
                var mappingKeys = mappingKeyDic.Keys;
                if (!mappingKeys.Contains(key))
                {
                    return;
                }
                hasFoundKey = mappingKeyDic[key];
                if (!dicShortcut.ContainsKey(hasFoundKey))
                {
                    return;
                }
            }


            var find = ShortcutActions.Find(action =>
            {
                if (!string.IsNullOrEmpty(action.Keys))
                {
                    return action.Keys.ToLower() == key.ToLower();

                }
                else
                {
                    return action.DefaultKeys.ToLower() == key.ToLower();
                }
            });

            if (find != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    if (find.Name == "开单退货")
                    {
                        find.ActionArgu.Invoke("退货");
                    }
                    else
                    {
                        find.Action.Invoke(this);
                    }
                });

                e.Handled = true;
                return;
            }

            // As in the other method, hasFoundKey is guaranteed to be in dicShortcut by the checks
            // above.
            ShortcutEntity shortEntity = dicShortcut[hasFoundKey];
            switch (shortEntity.FunctionName)
            {
                case "数量":
                    {
                        mainViewModel.AlterCount("数量", null);
                        e.Handled = true;
                    }
                    break;
                case "单价":
                    {
                        mainViewModel.AlterCount("单价", null);
                        e.Handled = true;
                    }
                    break;
                case "折扣":
                    {
                        mainViewModel.AlterCount("折扣", null);
                        e.Handled = true;
                    }
                    break;
                case "打印上一单":
                    {
                        mainViewModel.PrintLastOrderCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
                case "移除商品":
                    {
                        mainViewModel.DeletePtypeCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "重置":
                    {
                        mainViewModel.ClearPage(false);
                        e.Handled = true;
                    }
                    break;

                case "会员选择":
                    {
                        mainViewModel.SelectVipMemberCommand.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "移除会员":
                    {
                        mainViewModel.DeleteVipMemberCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "营业员":
                    {
                        mainViewModel.OpenEtype(mainViewModel.PtypeStr, null, false);
                        e.Handled = true;
                    }
                    break;

                case "整单折扣":
                    {
                        mainViewModel.OpenOrderDiscount.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "优惠":
                    {
                        mainViewModel.OpenOrderPreference.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "结算":
                    {
                        mainViewModel.SaveHintCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;

                case "商品查询":
                    {
                        mainViewModel.ShortCutPtypeCommand.Execute(this.GetType());
                        e.Handled = true;
                    }
                    break;

                case "次卡消费":
                    {
                        mainViewModel.NumberCardConsumeCommand.Execute(null);
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds a named TextBox inside the UserControl that raised the event and focuses it.
        /// Nothing happens if the sender is not a UserControl or the name resolves to something
        /// other than a TextBox.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            UserControl content = sender as UserControl;

            if (content == null || content.FindName(txtboxName) == null) return;

            TextBox txtbox = content.FindName(txtboxName) as TextBox;

            if (txtbox != null) txtbox.Focus();
        }

        #endregion

        #region 事件


        #region 开单界面事件

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_OnLoaded(object sender, RoutedEventArgs e)
        {
            //摄入焦点 商品栏
            txtPtype.Focus();
        }

        private void Header_Setting(object sender, RoutedEventArgs e)
        {
        }

        #endregion

        #region dataGrid上下键选择

        /// <summary>
        /// 按键上的操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Main_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Number-pad minus and plus change the quantity of the current line on key-up.
            // txtPtype_KeyDown marks these keys handled on key-down, so they are not also typed
            // into the product box.
            if (e.Key == Key.Subtract)
            {
                var viewModel = (this.DataContext) as MainViewModel;
                viewModel.ReducePTypeCountCommand.Execute(null);
            }
            else if (e.Key == Key.Add)
            {
                var viewModel = (this.DataContext) as MainViewModel;
                viewModel.AddPTypeCountCommand.Execute(null);
            }
            else if (e.Key == Key.F1)
            {
                // F1 goes back to the product code box.
                SetTextBoxFocus(sender, "txtPtype");
            }
            else if (e.Key == Key.F2)
            {
                // F2 resets the member search mode to Default before focusing the member box.
                var viewModel = (this.DataContext) as MainViewModel;
                if (viewModel == null) return;
                viewModel.vipSearchType = VipSeachTypeEnum.Default;
                SetTextBoxFocus(sender, "txtUser");
            }
            else if (e.Key == Key.Up)
            {
                // SetFocus must first move focus into the grid's selected row. Otherwise the arrow
                // key is left alone.
                if (SetFocus(sender) == false) return;
                var viewModel = this.DataContext as MainViewModel;
                if (!(viewModel != null && viewModel.PTypeModelList != null) || viewModel.PTypeModelList.Count == 0)
                    return;

                // With no current item, Up starts from the last line.
                int count = viewModel.PTypeModelList.Count;
                //默认选中的项
                if (viewModel.SelectItem == null)
                {
                    viewModel.SelectItem = viewModel.PTypeModelList[count - 1];
                }
                else
                {
                    int currentIndex = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                    // At the top line, or when the selected item is no longer in the list, the
                    // selection stays put and focus simply returns to the product box.
                    if (currentIndex == 0 || currentIndex == -1)
                    {
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                    else
                    {
                        // Example: with three lines and index 2 selected, Up selects index 1 and
                        // focus goes back to txtPtype so scanning can continue.
                        viewModel.SelectItem = viewModel.PTypeModelList[currentIndex - 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                // Down mirrors the Up branch, starting from the first line and stopping at the
                // last one.
                if (SetFocus(sender) == false) return;
                var viewModel = this.DataContext as MainViewModel;
                if (!(viewModel != null && viewModel.PTypeModelList != null) || viewModel.PTypeModelList.Count == 0)
                    return;
                int count = viewModel.PTypeModelList.Count;
                if (viewModel.SelectItem == null)
                {
                    viewModel.SelectItem = viewModel.PTypeModelList[0];
                }
                else
                {
                    int currentIndex = viewModel.PTypeModelList.IndexOf(viewModel.SelectItem);
                    // With count 3, an item at index 2 is the last line, so only focus moves. At
                    // index 0, Down selects index 1.
                    if (currentIndex == count - 1 || currentIndex == -1)
                    {
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                    else
                    {
                        viewModel.SelectItem = viewModel.PTypeModelList[currentIndex + 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            }
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        protected bool SetFocus(object sender)
        {
            // Gives keyboard focus to the first cell of the grid's selected row. The return value
            // tells Main_OnKeyUp whether to go on with arrow navigation.
            UserControl content = sender as UserControl;
            if (content == null) return false;
            DataGrid dataGrid = content.FindName("dataGrid") as DataGrid;

            if (dataGrid == null) return false;
            // False when the grid itself already has focus, and also below when the first cell is
            // already focused. In either case the arrow key is left to the grid's own handling.
            if (dataGrid.IsFocused) return false;
            // With no selected row there is nothing to focus.
            if (dataGrid.SelectedIndex == -1) return false;

            // ContainerFromIndex returns null for rows that have no generated container, for
            // example rows scrolled out of a virtualised grid, and then the method gives up.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(dataGrid.SelectedIndex);
            if (row == null) return false;

            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null) return false;

            // If the presenter has no container for column 0, the method still returns true
            // without moving focus.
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
        /// Depth-first search of the visual tree. Each child's subtree is searched fully before
        /// that child's later siblings, and the first match found is returned. Returns null when no
        /// descendant has type T.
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

        #region 重写商品栏隐藏列

        /// <summary>
        /// 表格DataGrid显示配置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            // The grid's Tag is the key of its saved column layout. A null or empty Tag leaves
            // every column at its XAML visibility.
            DataGrid dgrid = sender as DataGrid;

            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? ""))
            {
                return;
            }

            var user = CurrentAuthHelper.CurrentUser;
            // Layouts are stored per company and per user, so each signed-in user can see a
            // different set of columns.
            var gridConfigDal = new GridConfigDAL(user.CompanyID, user.UserID);
            var models = gridConfigDal.GetGridConfigModels(dgrid.Tag.ToString());

            if (models != null)
            {
                models.ToList().ForEach(item =>
                {
                    // Columns are matched by Header.Equals with the configured column name, so
                    // this only works for headers whose value equals that name. Columns with no
                    // entry keep their visibility.
                    var gridColumn = dgrid.Columns.FirstOrDefault(column => column.Header.Equals(item.ColumnName));
                    if (gridColumn != null)
                    {
                        gridColumn.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }

        }


        #endregion

        #region 全键监听

        /// <summary>
        /// Key-down filter for the product box. It decides which keys must not be typed into the
        /// box because they are shortcuts or quantity keys.
        /// </summary>
        private void txtPtype_KeyDown(object sender, KeyEventArgs e)
        {
            // cating holds every configured shortcut key plus the alias KeyDownMapping gives for
            // each of them. Entries with a modifier prefix such as "control+f3" never equal a bare
            // key name, so only unprefixed shortcuts are filtered here.
            var cating = new List<string>();
            var bd = KeyboardManager.Instance.dicKey.Keys.ToList<string>();
            cating.AddRange(bd);
            foreach(var k in bd)
            {
                if (lstMappingKey.ContainsKey(k))
                {
                    cating.Add(lstMappingKey[k]);
                }
            }
            // Digits always reach the box so that codes can be typed or scanned.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key >= Key.D0 && e.Key <= Key.D9))
            {
                e.Handled = false;
                return;
            }
            else if (e.Key == Key.Add || e.Key == Key.Subtract || e.Key == Key.OemMinus)
            {
                    // Add, Subtract and OemMinus never appear as text in the product box. Add and
                    // Subtract are handled by Main_OnKeyUp.
                    e.Handled = true;
            }
            else
            {
                // SystemKey is checked as well, so Alt-based shortcuts are also kept out of the
                // box.
                if (cating.Contains(e.Key.ToString().ToLower()) || cating.Contains(e.SystemKey.ToString().ToLower()))
                {
                    e.Handled = true;
                }
            }

        }

        /// <summary>
        /// Measures how long the first four characters of the product code took to arrive. A very
        /// short gap is treated as scanner input and starts the one-shot timer that submits the
        /// code.
        /// </summary>
        private void txtPtype_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resets the gap on every change to a fixed large value: 50 ms minus (-1.55 min + 60
            // ms) is 93000 - 10 = about 92990 ms. As a result, only a change at offset 3 during
            // this same call can produce a span small enough to start the timer.
            this.timetimenext = DateTime.Now.AddMilliseconds(50) - DateTime.Now.AddMinutes(-1.55).AddMilliseconds(60);
            // A change at offset 0 means the first character was just entered, so the start time
            // is recorded.
            if (e.Changes.ElementAt(0).Offset == 0)
            {
                time = DateTime.Now;
            }
            // A change at offset 3 is the fourth character. The gap is its time minus the start
            // time, for example 12:00:00.002 - 12:00:00.000 = 2 ms. If no start time has been
            // recorded, time is DateTime.MinValue and the gap is huge.
            if (e.Changes.ElementAt(0).Offset == 3)
            {
                timenext = DateTime.Now;
                timetimenext = timenext - time;
            }

            // TotalMilliseconds is the whole length of the span, so only a first-to-fourth gap
            // under 5 ms passes this check.
            if (timetimenext.TotalMilliseconds < 5)
            {
                // Enabling an already running timer is skipped, so a second quick burst inside the
                // 10 ms window does not restart or duplicate the submission.
                if (!timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// This button and Button_Click both toggle the same popup, so either one can open it and
        /// then close it again.
        /// </summary>
        private void MoreButton_Click(object sender, RoutedEventArgs e)
        {
            pop.IsOpen = !pop.IsOpen;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            pop.IsOpen = !pop.IsOpen;
        }

        /// <summary>
        /// Shows a fixed notice message and does nothing else.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TipMessageManager.ShowMessage("此功能即将开放...");
        }

        /// <summary>
        /// Public so that other code can close the popup. Calling it while the popup is already
        /// closed has no effect.
        /// </summary>
        public void ClosePop()
        {
            if (pop.IsOpen)
            {
                pop.IsOpen = false;
            }
        }
    }
}
