/*
 * Drives a cashier sale screen. The constructor wraps SelfSaleViewModel in a Castle proxy with two
 * interceptors, hands it the product-code box, the save hint button and the item grid, and makes
 * it the data context. Up and Down keys step the selected item through PTypeModelList and return
 * focus to the product-code box, and stray text input is redirected there too. A fast burst of
 * text in that box arms a one-shot timer that runs EnterPtypCodeeCommand. Grid columns take their
 * visibility from saved per-user configuration.
 */
namespace Welrera.Retail.BillPlugin.View {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Welrera.Retail.Common.Controls;
    using Welrera.Retail.BillPlugin.ViewModel;
    using System.Collections.Generic;
    using Welrera.Retail.Common.Keyboard;
    using Welrera.Retail.Entity;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Helper;
    using System.Linq;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media.Effects;
    using Castle.DynamicProxy;
    using Welrera.Retail.BillPlugin.Aop;
    using Welrera.Retail.Common.Aop;

    /// <summary>
    /// SelfSale.xaml 的交互逻辑
    /// </summary>
    public partial class SelfSale : UserControl {
        /// <summary>
        /// 快捷键配置
        /// </summary>
        private Dictionary<string, ShortcutEntity> dicShortcut = null;

        /// <summary>
        /// 屏蔽按键
        /// </summary>
        private List<string> lstShieldKey = null;

        /// <summary>
        /// 替换按键
        /// </summary>
        private Dictionary<string, string> lstMappingKey = null;

        /// <summary>
        /// This is a one-shot 10 ms timer. txtPtype_TextChanged arms it, and its own Tick handler
        /// switches it off, so each burst runs the command once.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

        public SelfSale() {
            lstShieldKey = KeyMapping.Instance.ShieldKey;
            dicShortcut = KeyboardManager.Instance.dicKey;
            lstMappingKey = KeyMapping.Instance.KeyDownMapping;

            // Castle calls interceptors in the order given, so RetailBaseViewModelInterceptor
            // wraps each intercepted call outside PermissionInterceptor. Only virtual members of
            // the view model are intercepted.
            RetailBaseViewModelInterceptor retailInterceptor = new RetailBaseViewModelInterceptor();
            PermissionInterceptor permission = new PermissionInterceptor();
            ProxyGenerator gen = new ProxyGenerator();
            var model = gen.CreateClassProxy<SelfSaleViewModel>(retailInterceptor, permission);
            // The proxy is added to Resources before InitializeComponent, so it already exists
            // when the markup is loaded.
            this.Resources.Add("model", model);
            InitializeComponent();
            // Named elements are assigned by InitializeComponent, so these references can only be
            // handed over after it.
            model.txtPtypeBox = this.txtPtype;
            model.btnSaveHint = this.btnsaveHint;
            model.dataGrid = this.dataGrid;
            this.DataContext = model;

            //注册当前收银订单数量
            model.RegistNoticCountAction("retail");
            timer.Interval = 10;
            // Tick runs on the thread that created the timer, here the UI thread. Disabling the
            // timer at the end stops it from repeating every 10 ms.
            timer.Tick += (ticksender, ticke) => {
                var model1 = this.DataContext as MainViewModel;
                model1.EnterPtypCodeeCommand.Execute("et");
                timer.Enabled = false;
            };
        }

        #region 文本框值改变及插入前的事件
        /// <summary>
        /// Keeps the box numeric by undoing the latest insertion, looking only at the first change.
        /// If text was added and the whole text no longer parses as a double, the added span is cut
        /// out and the caret returns to where it began. Example: typing 'a' after '12' gives '12a'
        /// at offset 2, which fails to parse, so the text goes back to '12' with the caret at 2.
        /// </summary>
        private void SetTextChange(object sender, TextChangedEventArgs e) {
            TextBox tb = sender as TextBox;
            var txtchange = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(txtchange, 0);
            int offset = txtchange[0].Offset;
            if (txtchange[0].AddedLength > 0) {
                double num = 0.0;
                if (!Double.TryParse(tb.Text, out num)) {
                    tb.Text = tb.Text.Remove(offset, txtchange[0].AddedLength);
                    tb.Select(offset, 0);
                }
            }
            //文本框文本设置为空
            if (string.IsNullOrWhiteSpace(tb.Text)) {
                tb.Text = "";
            }
        }

        /// <summary>
        /// 设置文本框text 和光标位置
        /// </summary>
        /// <param name="text"></param>
        /// <param name="textbox"></param>
        private void SetTextAndSelection(string text, TextBox textbox) {
            int selectionStart = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = selectionStart;
        }
        #endregion 

        #region 预览获取按键
        private void Main_PreviewKeyDown(object sender, KeyEventArgs e) {

        }

        #endregion

        #region 普通获取键盘输入
        /// <summary>
        /// 设置文本框获得焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="txtboxName"></param>
        private void SetTextBoxFocus(object sender, string txtboxName) {
            UserControl control = sender as UserControl;
            //判定当前的控件上是否包含了当前需要获取焦点的文本框。
            if (control == null || control.FindName(txtboxName) == null) return;
            TextBox textbox = control.FindName(txtboxName) as TextBox;
            if (textbox != null) textbox.Focus();
        }

        /// <summary>
        /// 获取上下按键事件，选中上一条商品记录
        /// </summary>
        private void Main_OnKeyUp(object sender, KeyEventArgs e) {
            // Nothing happens unless SetFocus succeeds, and SetFocus returns false when no grid
            // row is selected, so a row must already be selected.
            if (e.Key == Key.Up) {
                if (!this.SetFocus(sender)) return;
                MainViewModel mainview = this.DataContext as MainViewModel;
                if (mainview == null || mainview.PTypeModelList == null || mainview.PTypeModelList.Count == 0) return;
                int num = mainview.PTypeModelList.Count;
                // With no current item, Up starts from the last item. At the top, or when the item
                // is not in the list, only focus returns to the product-code box. Example: with 3
                // items and index 2 selected, Up selects index 1.
                if (mainview.SelectItem == null) {
                    mainview.SelectItem = mainview.PTypeModelList[num - 1];
                }
                else {
                    var curIndex = mainview.PTypeModelList.IndexOf(mainview.SelectItem);
                    if (curIndex == 0 || curIndex == -1) {
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                    else {
                        mainview.SelectItem = mainview.PTypeModelList[curIndex - 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            }
            else if (e.Key == Key.Down) {
                if (!this.SetFocus(sender)) return;
                MainViewModel mainview = this.DataContext as MainViewModel;
                if (mainview == null || mainview.PTypeModelList == null || mainview.PTypeModelList.Count == 0) return;
                int num = mainview.PTypeModelList.Count;
                // Mirrors the Up branch: with no current item it starts at index 0, and at the
                // last item, or one not in the list, it only moves focus back.
                if (mainview.SelectItem == null) {
                    mainview.SelectItem = mainview.PTypeModelList[0];
                }
                else {
                    var curIndex = mainview.PTypeModelList.IndexOf(mainview.SelectItem);
                    if (curIndex == num - 1 || curIndex == -1) {
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                    else {
                        mainview.SelectItem = mainview.PTypeModelList[curIndex + 1];
                        SetTextBoxFocus(sender, "txtPtype");
                    }
                }
            }
        }

        /// <summary>
        /// 初始加载页面，设置商品编码文本框为焦点
        /// </summary>
        private void Main_OnLoaded(object sender, RoutedEventArgs e) {
            this.txtPtype.Focus();
        }

        /// <summary>
        /// 点击列设置按钮
        /// </summary>
        private void Header_Setting(object sender, RoutedEventArgs e) {
            var columns = this.dataGrid.Columns;
            var gridName = this.dataGrid.Tag.ToString();
            // When the selector reports a null argument, focus goes back to the product-code box.
            var columnSelector = new ColumnSelector(gridName, this.dataGrid.Columns, (arg) => {
                // arg 动态列对象
                if (arg == null) {
                    this.txtPtype.Focus();
                }
            });
            // Opens the selector in a 400 by 420 popup, and the close callback also refocuses the
            // product-code box.
            PopWindowHelperNew.PopWindow(columnSelector, 400, 420, "列配置", (arg) => {
                this.txtPtype.Focus();
            }, false);
        }

        /// <summary>
        /// 让DataGrid选中行的第一个单元格获得焦点
        /// </summary>
        protected bool SetFocus(object sender) {
            // Returns false when any piece is missing, when the grid itself has focus, when no row
            // is selected, or when the first cell already has focus. Otherwise it focuses the
            // first cell and returns true, which it also does when that cell has no container.
            UserControl control = sender as UserControl;
            if (control == null) return false;
            DataGrid grid = control.FindName("dataGrid") as DataGrid;
            if (grid == null) return false;
            if (grid.IsFocused) return false;
            if (grid.SelectedIndex == -1) return false;
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(grid.SelectedIndex);
            if (row == null) return false;
            DataGridCellsPresenter presenter = SelfSale.GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null) return false;
            DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            if (cell != null) {
                if (cell.IsFocused) {
                    return false;
                }
                cell.Focus();
            }
            return true;
        }

        protected static T GetVisualChild<T>(Visual parent) where T : Visual {
            // Runs a depth-first, pre-order search: each child is tested before its own
            // descendants, and the first match wins. If nothing matches, it returns default(T),
            // which is null.
            T child = default(T);
            int childcount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childcount; i++) {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null) child = SelfSale.GetVisualChild<T>(v);
                if (child != null) {
                    break;
                }
            }
            return child;
        }

        #endregion

        #region 选择零售单列设置

        private void dataGrid_Initialized(object sender, EventArgs e) {
            DataGrid dgrid = sender as DataGrid;
            // A grid without a Tag has no configuration key. Otherwise the configuration is loaded
            // per company and user, keyed by the Tag.
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? "")) return;
            var auth = CurrentAuthHelper.CurrentUser;
            GridConfigDAL gridConfig = new GridConfigDAL(auth.CompanyID, auth.UserID);
            IList<GridConfigEntity> colList = gridConfig.GetGridConfigModels(dgrid.Tag.ToString());
            if (colList != null) {
                colList.ToList().ForEach(item => {
                    // Columns are matched where Header equals ColumnName. Columns that have no
                    // entry, and entries that have no column, are left as they are.
                    DataGridColumn col = dgrid.Columns.FirstOrDefault(column => column.Header != null && column.Header.Equals(item.ColumnName));
                    if (col != null) {
                        col.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }
        #endregion

        #region 商品编码
        private void txtPtype_KeyDown(object sender, KeyEventArgs e) {
        }
        /// <summary>
        /// Records the times of the changes at offset 0 and at offset 3, that is, the first and
        /// fourth characters of the box.
        /// </summary>
        DateTime time;//记录时间的全局变量1
        DateTime timenext; //记录时间的全局变量2
        /// <summary>
        /// Holds the gap between those two changes. It is reset to a large default on every text
        /// change.
        /// </summary>
        TimeSpan timetimenext;//计算时间差

        private void txtPtype_TextChanged(object sender, TextChangedEventArgs e) {
            // The default gap is 1.55 min plus 50 ms minus 60 ms, about 92,990 ms. That is far
            // above 5 ms, so a change that is not at offset 3 never arms the timer.
            DateTime nextTime = System.DateTime.Now.AddMilliseconds(50);
            DateTime startTime = System.DateTime.Now.AddMinutes(-1.55);
            timetimenext = nextTime - startTime.AddMilliseconds(60);
            if (e.Changes.ElementAt(0).Offset == 0) {
                time = System.DateTime.Now;
            }
            // Example: four characters arriving 1 ms apart give a gap of about 3 ms, which is
            // under the limit, so the timer is armed. Typing by hand gives a gap far above it.
            if (e.Changes.ElementAt(0).Offset == 3) {
                timenext = System.DateTime.Now;
                timetimenext = timenext - time;
            }
            // TotalMilliseconds covers the whole span, so only a gap below 5 ms counts as a scan.
            if (timetimenext.TotalMilliseconds < 5) {
                if (timer.Enabled == false) {
                    timer.Enabled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// This handler sees text input in its preview phase, so input whose source is not the
        /// product-code box moves focus to that box.
        /// </summary>
        protected void billWin_PreviewTextInput(object sender, TextCompositionEventArgs e) {
            string value = e.Text;
            if (e.OriginalSource != txtPtype) {
                txtPtype.Focus();
            }
        }
    }
}
