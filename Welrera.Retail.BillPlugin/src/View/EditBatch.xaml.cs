/*
 * Editor for a product's stock batch. It passes the product, the count-visibility flag and the
 * callback that receives the edited batch list to EditBatchViewModel, then drives focus between
 * the produce date, the expire date and the batch number. F1, F2 and F3 jump to those three
 * fields. Return on key up calls OkCommand, and Tab from the cancel button wraps to the produce
 * date.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// 修改商品库存批号视图
    /// </summary>
    public partial class EditBatch : UserControl
    {
        private EditBatchViewModel viewModel;

        /// <summary>
        /// 修改商品库存批号
        /// </summary>
        /// <param name="ptypeModel"></param>
        public EditBatch(PtypeShowEntity ptypeModel, bool visiCount, Action<IList<GoodsStockBatchShowEntity>> editModel)
        {
            InitializeComponent();
            // Created after InitializeComponent and reached again through DataContext by the key
            // handlers.
            viewModel = new EditBatchViewModel(ptypeModel, visiCount, editModel);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// 把焦点设置到日期框内的日期时间位置
        /// </summary>
        private void SetDatePickerFocus(DatePicker datePicker)
        {
            datePicker.Focus();//设置焦点
            //获取datePicker的私有属性DateTextBox
            FieldInfo field = typeof(DatePicker).GetField("_textBox", BindingFlags.NonPublic | BindingFlags.Instance);
            // If the field or its value is missing, only the focus is set and the caret stays
            // where WPF puts it.
            if (field != null)
            {
                DatePickerTextBox dt = field.GetValue(datePicker) as DatePickerTextBox;

                if (dt != null)
                {
                    // Setting SelectionStart to the text length places the caret after the last
                    // character of the shown date, ready for editing at its end.
                    dt.SelectionStart = datePicker.Text.Length;
                }
            }
        }

        /// <summary>
        /// 键盘输入完成,回车键确认
        /// </summary>
        private void dp_KeyUp(object sender, KeyEventArgs e)
        {
            EditBatchViewModel viewModel = this.DataContext as EditBatchViewModel;
            if (viewModel == null) return;
            if (e.Key == Key.Return)
            {
                viewModel.OkCommand();
            }
        }

        private void EditBatch_OnLoaded(object sender, RoutedEventArgs e)
        {
            // On load the produce date field receives focus with the caret at its end.
            SetDatePickerFocus(dpProduceDate);
        }

        /// <summary>
        /// F1,F2,F3快捷键
        /// </summary>
        private void EditBatch_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                SetDatePickerFocus(dpProduceDate);
            }
            else if (e.Key == Key.F2)
            {
                SetDatePickerFocus(dpExpireDate);
            }
            else if (e.Key == Key.F3)
            {
                txtBatchNo.Focus();
            }
        }

        private void EditBatch_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Tab && btnCancel.IsFocused)
            {
                SetDatePickerFocus(dpProduceDate);
                // Marking the key handled stops the default Tab move from overriding the jump to
                // the produce date.
                e.Handled = true;
            }
        }
    }
}
