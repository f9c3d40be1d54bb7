/*
 * Handles keyboard navigation for a bill-selection window built on BillSelectorViewModel, which
 * receives the callback and voucher type. The view model is both a "model" resource and the
 * DataContext, and the key handlers read and change its BillList and SelectItem. Each keystroke
 * first passes through BillSelector_PreviewKeyDown, which stores the current selection index in
 * preIndex, and then reaches Bills_OnKeyUp, which uses that index to decide whether Up should
 * leave the list. F3 and F4 move focus into the date pickers with the caret at the end, and Enter
 * in a date picker runs SearchBillCommand.
 */
using System.Windows;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using System;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// BillSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class BillSelectorNew
    {
        private BillSelectorViewModel viewModel;
        /// <summary>
        /// Index of the selection as of the latest key-down; it starts at 0 and is only updated
        /// while a bill is selected, so with nothing selected it keeps its last value.
        /// </summary>
        private int preIndex = 0;
        /// <summary>
        /// Kept so the F3/F4 date shortcuts can be limited to one voucher type.
        /// </summary>
        VchTypes vchtype;
        /// <summary>
        /// The view model is added to Resources before InitializeComponent so XAML references to
        /// "model" resolve during load.
        /// </summary>
        public BillSelectorNew(Action<OrderBillEntity> callback, VchTypes vchtype)
        {
            viewModel = new BillSelectorViewModel(callback, vchtype);
            Resources.Add("model", viewModel);
            InitializeComponent();
            this.SearchTextBox.Focus();
            this.vchtype = vchtype;
            this.DataContext = viewModel;
        }

        private void SetDatePickerFocus(DatePicker datePicker)
        {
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
        /// F3/F4 date shortcuts only apply to CheckBill; Up and Down step through BillList by
        /// moving SelectItem.
        /// </summary>
        private void Bills_OnKeyUp(object sender, KeyEventArgs e)
        {
            BillSelectorViewModel dataContext = null;
            if (e.Key == Key.F3 && vchtype == VchTypes.RetailBackBill)
            {
                SetDatePickerFocus(dpBeginTime);
            }
            else if (e.Key == Key.F4 && vchtype == VchTypes.RetailBackBill)
            {
                SetDatePickerFocus(dpEndTime);
            }
            else if (e.Key == Key.Up)//点单DataGrid  光标移动到上一行
            {
                dataContext = this.DataContext as BillSelectorViewModel;
                if (dataContext.SelectItem == null)
                {
                    this.SearchTextBox.Focus();
                }
                else if (dataContext.BillList.IndexOf(dataContext.SelectItem) == preIndex && preIndex == 0)
                {
                    this.SearchTextBox.Focus();
                    dataContext.SelectItem = null;
                }
                else
                {
                    // When SetFocus returns false, Up does nothing more.
                    if (!SetFocus(sender))
                    {
                        return;
                    }
                    if (dataContext != null && dataContext.BillList != null && dataContext.BillList.Count != 0)
                    {
                        var count = dataContext.BillList.Count;
                        if (dataContext.SelectItem == null)
                        {
                            // With nothing selected, Up wraps to the last bill.
                            dataContext.SelectItem = dataContext.BillList[count - 1];
                        }
                        else
                        {
                            var index = dataContext.BillList.IndexOf(dataContext.SelectItem);
                            if (index == 0)
                            {
                                // Up stops at the first row rather than wrapping.
                                return;
                            }
                            else
                            {
                                // Up moves one row back: with 5 bills and index 3 selected, the
                                // new selection is index 2. If SelectItem is not in BillList,
                                // IndexOf returns -1 and the last bill (index 4) is chosen.
                                dataContext.SelectItem = dataContext.BillList[index < 0 ? count - 1 : index - 1];
                            }
                        }
                    }
                }
            }
            else if (e.Key == Key.Down)//点单DataGrid  光标移动到下一行
            {
                dataContext = this.DataContext as BillSelectorViewModel;
                // When SetFocus fails, Down only selects the first bill if none is selected,
                // without moving further.
                if (!SetFocus(sender))
                {
                    if (dataContext != null && dataContext.BillList != null && dataContext.BillList.Count != 0)
                    {
                        if (dataContext.SelectItem == null)
                        {
                            dataContext.SelectItem = dataContext.BillList[0];
                        }
                        return;
                    }
                    return;
                }
                if (dataContext != null && dataContext.BillList != null && dataContext.BillList.Count != 0)
                {
                    var count = dataContext.BillList.Count;
                    if (dataContext.SelectItem == null)
                    {
                        dataContext.SelectItem = dataContext.BillList[0];
                    }
                    else
                    {
                        var index = dataContext.BillList.IndexOf(dataContext.SelectItem);
                        // Down stops at the last bill rather than wrapping.
                        if (index == count - 1)
                        {
                            return;
                        }
                        else
                        {
                            // With 5 bills, index 2 moves to 3; at index 4 the earlier return
                            // leaves the selection unchanged.
                            dataContext.SelectItem = dataContext.BillList[index + 1];
                        }
                    }
                }
            }
        }

        private void dp_KeyUp(object sender, KeyEventArgs e)
        {
            var viewModel = this.DataContext as BillSelectorViewModel;
            if (viewModel == null)
            {
                return;
            }
            if (e.Key == Key.Return)
            {
                // Enter in either date picker runs the same search as the view model's search
                // command.
                viewModel.SearchBillCommand.Execute(null);
            }
        }
        /// <summary>
        /// Records the selected index before key handling so Bills_OnKeyUp can tell where the
        /// selection stood prior to this keystroke.
        /// </summary>
        private void BillSelector_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            BillSelectorViewModel dataContext = this.DataContext as BillSelectorViewModel;
            // An empty or missing list leaves preIndex unchanged.
            if (dataContext == null || dataContext.BillList == null || dataContext.BillList.Count == 0)
            {
                return;
            }
            if (dataContext.SelectItem != null)
            {
                preIndex = dataContext.BillList.IndexOf(dataContext.SelectItem);
            }
        }

        /// <summary>
        /// Keeps keyboard focus following selection changes made by mouse or by code.
        /// </summary>
        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The bool result of SetFocus is not needed here, unlike in the Up and Down branches.
            SetFocus(sender);
        }
    }
}
