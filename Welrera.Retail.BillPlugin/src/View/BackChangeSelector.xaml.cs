/*
 * Shows a date range, a text box and two data grids, with the data and commands in a view model
 * that is built with this control's dispatcher and the order grid. Once the control is loaded, the
 * text box gets focus and the view model loads its data. The columns shown in each grid come from
 * the current user's saved grid settings, looked up by the grid's Tag. F3 and F4 open the
 * begin-date and end-date calendars. Quantity boxes inside a style turn red and show a tip while
 * their binding has a validation error.
 */
using Welrera.Retail.Common.Business;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using System.Reflection;
using Welrera.Retail.Common;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// BackChangeSelector.xaml 的交互逻辑
    /// </summary>
    public partial class BackChangeSelector
    {
        #region 变量
        /// <summary>
        /// Created in the constructor and used again by BCLoaded to load the data.
        /// </summary>
        private BackChangeSelectorViewModel viewModel;
        #endregion

        public BackChangeSelector()
        {
            InitializeComponent();
            // This has to come after InitializeComponent, because OrderGrid is only assigned while
            // the XAML is connected; before that the view model would receive null.
            viewModel=new BackChangeSelectorViewModel(this.Dispatcher,OrderGrid);
            this.DataContext = viewModel;
        }

        #region 控制列是否显示

        /// <summary>
        /// Runs for both OrderGrid and OrderDetailGrid; a grid with an empty or missing Tag keeps
        /// the column visibility set in XAML.
        /// </summary>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            var dgrid = sender as DataGrid;
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? ""))
            {
                return;
            }
            // The settings are stored per company and user, so two users can see different columns
            // in the same grid.
            var curAuthUser = Common.Business.CurrentAuthHelper.CurrentUser;
            var configDal = new Common.Business.GridConfigDAL(curAuthUser.CompanyID, curAuthUser.UserID);
            var gridConfigs = configDal.GetGridConfigModels(dgrid.Tag.ToString());
            if (gridConfigs == null)
            {
                return;
            }
            // A setting applies to the first column whose Header equals its ColumnName; a setting
            // that matches no header is ignored, and IsVisable that is false or null collapses the
            // column.
            gridConfigs.ToList().ForEach(item =>
            {
                //默认的字段是 英文Header 如果用户将这个头修改了 可能就找不到对应的列了 建议用BindPath
                var gridColumn = dgrid.Columns.FirstOrDefault(column => column.Header != null && column.Header.Equals(item.ColumnName));
                if (gridColumn != null)
                {
                    gridColumn.Visibility = item.IsVisable == true ? Visibility.Visible : Visibility.Collapsed;
                }
            });
        }
        #endregion 控制列是否显示




        
        /// <summary>
        /// Depth-first search that returns the first descendant of type T, checking each child
        /// before going into it; returns null when the subtree has none.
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

       
        private void SetDatePickerFocus(DatePicker datePicker)
        {
            // If the private text box can't be reached by reflection, the picker only gets focus
            // and the caret is not moved.
            datePicker.Focus();
            // 使用反射的方法来获取_textBox
            FieldInfo prop = typeof(DatePicker).GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);//必须写上IsNonPublic               
            if (prop != null)
            {
                //获得value
                var value = (DatePickerTextBox)prop.GetValue(datePicker);//得到_textBox的引用      
                if (value != null)
                {
                    //设置光标在最后
                    value.SelectionStart = datePicker.Text.Length;
                }
            
            }
        }

        /// <summary>
        /// Only one calendar is open at a time: F3 opens the begin picker and closes the end
        /// picker, F4 does the reverse, and the opened picker gets focus with the caret at the end.
        /// </summary>
        private void Bills_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F3)
            {
                if (!dpBeginDate.IsDropDownOpen)
                {
                    //设置该属性为true才能弹出日期控件下拉框
                    dpBeginDate.IsDropDownOpen = true;
                }

                if (dpEndDate.IsDropDownOpen)
                {
                    dpEndDate.IsDropDownOpen = false;
                }

                SetDatePickerFocus(dpBeginDate);
            }
            else if (e.Key == Key.F4)
            {
                if (!dpEndDate.IsDropDownOpen)
                {
                    //设置该属性为true才能弹出日期控件下拉框
                    dpEndDate.IsDropDownOpen = true;
                }

                if (dpBeginDate.IsDropDownOpen)
                {
                    dpBeginDate.IsDropDownOpen = false;
                }
                SetDatePickerFocus(dpEndDate);
            }
        }
        /// <summary>
        /// Only Control sources are recoloured; when the error is removed, the background goes back
        /// to white.
        /// </summary>
        private void xcount_Error(object sender, ValidationErrorEventArgs e)
        {
            if (e.Action == ValidationErrorEventAction.Added)
            {
                var ele = e.OriginalSource as Control;
                if (ele != null)
                {
                    Common.Message.TipMessageManager.ShowMessage("请输入正确的数量");
                    ele.Background = new SolidColorBrush(Colors.Red);
                   
                }
            }
            if (e.Action == ValidationErrorEventAction.Removed)
            {
                var ele = e.OriginalSource as Control;
                if (ele != null) ele.Background = new SolidColorBrush(Colors.White);
              
            }
        }

        /// <summary>
        /// Moves the caret to the end, so typing adds to the current value instead of going in
        /// front of it.
        /// </summary>
        private void xcount_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                //SelectionStart用以设置或返回文本框文本内光标开始位置;
                textBox.SelectionStart = textBox.Text.Length;
            }
        }

        private void BCLoaded(object sender, RoutedEventArgs e)
        {
            this.textcontainer.Focus();
            viewModel.InitInfos();
        }
    }
}
