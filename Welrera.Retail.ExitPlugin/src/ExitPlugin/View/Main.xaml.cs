/*
 * Code-behind for a hand-over view whose only logic lets F5 end the current shift through a
 * WorkShiftsViewModel data context.
 */
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.ExitPlugin.ViewModel;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace Welrera.Retail.ExitPlugin.View
{
    /// <summary>
    /// 交接班界面
    /// </summary>
    public partial class Main : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Main()
        {
            InitializeComponent();
        }
        private void Main_OnKeyDown(object sender, KeyEventArgs e)
        {
            // 交班的小键盘F5应该是点击交班，而不是退出  

            if (e.Key == Key.F5)
            {
                // The constructor sets no DataContext. If no WorkShiftsViewModel has been
                // supplied, the cast gives null and F5 does nothing.
                WorkShiftsViewModel vm = this.DataContext as WorkShiftsViewModel;
                if (vm == null)
                    return;
                // Enable gates the hand-over. While it is false, F5 is ignored and EndWorkShift is
                // not called.
                if (!vm.Enable)
                    return;
                vm.EndWorkShift();
            }
           
        }  
    }
}
