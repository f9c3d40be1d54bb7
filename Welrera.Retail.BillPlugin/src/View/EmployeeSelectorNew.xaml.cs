/*
 * Employee picker window that binds a selector view model seeded with the initial filter and
 * passes the view model's result on to the caller.
 */
using System;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// EmployeeSelectorNew.xaml 的交互逻辑：营业员选择
    /// </summary>
    public partial class EmployeeSelectorNew : BaseSelectorWindow
    {
        /// <param name="filter">默认查询文本</param>
        /// <param name="callback">选中时收到 EmployeeEntity，关闭时收到 null</param>
        public EmployeeSelectorNew(string filter, Action<object> callback)
        {
            InitializeComponent();
            // The lambda wraps the callback, so a null callback fails only when the view model
            // invokes it.
            this.DataContext = new EmployeeSelectorViewModel(filter, arg => callback(arg));
        }

        /// <summary>
        /// Ctrl+数字 按快捷键选中员工
        /// </summary>
        private void Employee_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Only Control held alone counts, and the key name is appended, e.g. Ctrl+1 sends
            // "ControlD1".
            if (Keyboard.Modifiers == ModifierKeys.Control)
            {
                (this.DataContext as EmployeeSelectorViewModel).AddEmployee("Control" + e.Key);
            }
        }
    }
}
