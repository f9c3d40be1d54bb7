/*
 * Hosts the allot-plan detail screen for a DlyndxEntity, which the parameterless constructor
 * passes as null. The view model goes into the resources under "model" and into the data context,
 * and it receives the product-code box. Text changes in that box are timed. When the first four
 * characters arrive within 5 ms, a one-shot 10 ms timer runs the view model's OpenPtypeCommand
 * with "enter". F1, Up and Down move focus and the detail-grid selection the same way as the order
 * list does; Space is swallowed in the code box, and Escape runs the cancel command.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Helper;
using CentralApiSdk.Domain;
using System.Windows.Controls.Primitives;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// AllotOrderPlanNew.xaml 的交互逻辑
    /// </summary>
    public partial class AllotOrderPlanNew : UserControl
    {
        private AllotOrderPlanViewModel model = null;

        /// <summary>
        /// Used as a one-shot delay: the text-change handler enables it, and the Tick handler
        /// disables it after running the command once.
        /// </summary>
        private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        public AllotOrderPlanNew(DlyndxEntity entity)
        {
            model = new AllotOrderPlanViewModel(entity);
            // Registered before InitializeComponent, so the resource already exists while the
            // markup is loaded.
            this.Resources.Add("model", model);
            InitializeComponent();
            model.txtPtypeCode = txtPtypeCode;
            this.DataContext = model;
            this.timer.Interval = 10;
            // Passes "enter" to OpenPtypeCommand about 10 ms after the timer was enabled, then
            // switches the timer off, so each fast burst leads to at most one command run.
            this.timer.Tick += delegate(object ticksender, EventArgs ticke)
            {
                AllotOrderPlanViewModel viewMode = this.DataContext as AllotOrderPlanViewModel;
                viewMode.OpenPtypeCommand.Execute("enter");
                this.timer.Enabled = false;
            };
        }

        public AllotOrderPlanNew()
            : this(null)
        {
        }

        /// <summary>
        /// 列设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllotDetailGridHeaderSetting(object sender, RoutedEventArgs e)
        {
            var theGrid = OrderDetailGrid;
            if (theGrid is null)
                return;

            var columnColle = theGrid.Columns;
            var gridKeyName = theGrid.Tag.ToString();
            var columnSelector = new Common.Controls.ColumnSelector(gridKeyName, columnColle, delegate(Entity.ColumnSettingEntity arg)
            {
            });
            Common.Helper.PopWindowHelperNew.PopWindow(columnSelector, 400, 420, "列配置", delegate(bool arg)
            {
                txtPtypeCode.Focus();
            });
        }
        private void AllotOrderPlan_Loaded(object sender, RoutedEventArgs e)
        {
            txtPtypeCode.Focus();
        }

        /// <summary>
        /// time holds when the first character arrived (a change at offset 0), timenext when the
        /// fourth arrived (offset 3), and timetimenext the gap between them.
        /// </summary>
        DateTime time;
        DateTime timenext;
        TimeSpan timetimenext;
        private void txtPtypeCode_TextChanged(object sender, TextChangedEventArgs e)
        {                       
            // Reset on each call to a value far above the threshold: 50 ms minus (-1.55 min + 60
            // ms) is about 93,000 - 10 = 92,990 ms. Only a change at offset 3 can bring it under 5
            // ms.
            timetimenext=DateTime.Now.AddMilliseconds(50) - DateTime.Now.AddMinutes(-1.55).AddMilliseconds(60);            
            // Only the first change in the event is inspected; its Offset is the position in the
            // text where the insert happened.
            if (e.Changes.ElementAt(0).Offset == 0)
            {              
                time = DateTime.Now;               
            }
            if(e.Changes.ElementAt(0).Offset == 3)
            {               
                timenext = DateTime.Now;
                timetimenext = timenext - time;
            }     

            //频繁读取便签
            if (timetimenext.TotalMilliseconds < 5)
            {
                if (!timer.Enabled)
                {
                    timer.Enabled = true;
                }
            }
        }

        #region 注册事件

        /// <summary>
        /// 光标定位到表格中的产品编码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllotOrderPlan_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                SetTextBoxFocus(sender, "txtPtypeCode");
            }
            else if (e.Key == Key.Up)
            {
                // Same navigation as the order list: Up and Down act only when SetFocus has just
                // moved focus into the detail grid.
                if (!SetFocus(sender))
                {
                    return;
                }
                AllotOrderPlanViewModel model = this.DataContext as AllotOrderPlanViewModel;
                if (model != null && model.OrderDetailList != null &&
                    model.OrderDetailList.Count != 0)
                {
                    int Count = model.OrderDetailList.Count;

                    // With no selected detail row, Up picks the last row and Down picks the first.
                    if (model.OrderDetailSelectedItem == null)
                    {
                        model.OrderDetailSelectedItem = model.OrderDetailList[Count - 1];
                    }
                    else
                    {
                        int index =
                           model.OrderDetailList.IndexOf(model.OrderDetailSelectedItem);

                        // At the first row, or when the selected item has left OrderDetailList,
                        // the selection stays and focus returns to the code box; otherwise it
                        // moves up one row, for example from index 2 to 1.
                        if (index == 0 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtypeCode");
                            return;
                        }
                        model.OrderDetailSelectedItem = model.OrderDetailList[index - 1];
                        SetTextBoxFocus(sender, "txtPtypeCode");
                    }
                }
            }

            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender))
                {
                    return;
                }
                AllotOrderPlanViewModel model = this.DataContext as AllotOrderPlanViewModel;
                if (model != null && model.OrderDetailList != null && model.OrderDetailList.Count != 0)
                {
                    int Count = model.OrderDetailList.Count;

                    if (model.OrderDetailSelectedItem == null)
                    {
                        model.OrderDetailSelectedItem = model.OrderDetailList[0];
                    }
                    else
                    {
                        int index =
                           model.OrderDetailList.IndexOf(model.OrderDetailSelectedItem);

                        // At the last row, Count - 1, the selection stops; with five rows that is
                        // index 4.
                        if (index == Count - 1 || index == -1)
                        {
                            SetTextBoxFocus(sender, "txtPtypeCode");
                            return;
                        }
                        model.OrderDetailSelectedItem = model.OrderDetailList[index + 1];
                        SetTextBoxFocus(sender, "txtPtypeCode");
                    }
                }
            }
        }

        /// <summary>
        /// Finds the text box by name in the sending control's namescope and focuses it only if it
        /// really is a TextBox.
        /// </summary>
        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            UserControl userControl = sender as UserControl;
            if (userControl == null || userControl.FindName(txtboxName) == null)
            {
                return;
            }

            TextBox textbox = userControl.FindName(txtboxName) as TextBox;
            if (textbox != null)
            {
                textbox.Focus();
            }
        }

        /// <summary>
        /// 光标定位到表格
        /// </summary>
        protected bool SetFocus(object sender)
        {
            UserControl uc = sender as UserControl;
            if (uc == null)
                return false;
            // Returns false for a missing, already focused or unselected grid, and when the row or
            // its cell presenter has no container yet. Returns true after focusing the first cell,
            // or when the row has no first cell.
            DataGrid dataGrid = uc.FindName("OrderDetailGrid") as DataGrid;
            if (dataGrid == null
                || dataGrid.IsFocused
                || dataGrid.SelectedIndex == -1)
                return false;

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
                if (cell.IsFocused)
                {
                    return false;
                }
                cell.Focus();
            }
            return true;
        }

        /// <summary>
        /// Returns the first T found depth-first below parent, not counting parent itself, or null
        /// when there is none.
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

        private void txtPtypeCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks Space as handled, so the handlers that follow in the route do not act on it
            // for the code box.
            if ((e.Key == Key.Space))
            {
                e.Handled = true;//不触发事件                           
            }
        }

        /// <summary>
        /// Public so other code can call it: passing null for both arguments runs the Escape path
        /// without a key event.
        /// </summary>
        public void AllotOrderPlan_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if ((e == null && sender == null) || e.Key == System.Windows.Input.Key.Escape)
            {
                AllotOrderPlanViewModel viewModel = this.DataContext as AllotOrderPlanViewModel;
                viewModel.EscCancelCommand.Execute(null);
                // Only a real key event can be marked handled; once handled, the Escape key is not
                // acted on by later handlers in the route.
                if (e != null)
                {
                    e.Handled = true;
                }
            }
        }

    }
}
