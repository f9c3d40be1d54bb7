/*
 * Adds nothing of its own: it passes canvas, element and close callback to SysInfoViewModel, which
 * supplies all behaviour.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    /// <summary>
    /// 弹出窗口（CustomerSysInfo/CustomerSysInfoNew）的视图模型：遮罩、居中显示和关闭与消息框相同
    /// </summary>
    public class CustomerSysInfoViewModel : SysInfoViewModel
    {
        public CustomerSysInfoViewModel(Canvas canvas, FrameworkElement element, Action<bool> callback)
            : base(canvas, element, callback)
        {
        }
    }
}
