/*
 * Keeps popups on MainCanvas as a stack: every open call wraps its content in a window, pushes it
 * and shows it, and closing works on the newest entry. Closing takes two steps, Cancel on the
 * window and RemoveItem to pop the list, so the list stays in step only if RemoveItem follows each
 * closed window. MainCanvas must be set before any popup opens.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 在主画布上弹出窗口和消息框，后弹出的先关闭
    /// </summary>
    public static class PopWindowHelperNew
    {
        /// <summary>
        /// 主画布，启动时由客户端设置
        /// </summary>
        public static Canvas MainCanvas;

        /// <summary>
        /// Kept in opening order, so the last entry is the top popup.
        /// </summary>
        private static readonly List<IMessageWindow> windows = new List<IMessageWindow>();

        /// <summary>
        /// 弹出窗口显示 content；窗口关闭时 callback 收到是否确认
        /// </summary>
        /// <param name="useAnimation">是否使用动画</param>
        /// <param name="parentType">打开窗口的界面类型</param>
        public static void PopWindow(FrameworkElement content, double width, double height, string title, Action<bool> callback = null, bool useAnimation = false, Type parentType = null)
        {
            var window = new CustomerSysInfoNew(title, MainCanvas, content, parentType, callback);
            window.Width = width;
            window.Height = height;
            ((CustomerSysInfoViewModel)window.DataContext).UseAnimation = useAnimation;
            Show(window);
        }

        /// <summary>
        /// 提示消息，只有确定按钮
        /// </summary>
        public static void OpenMessage(string message, Action<bool> callback = null)
        {
            Show(new SysInfoNew(message, MessageBoxButton.OK, MainCanvas, callback));
        }

        /// <summary>
        /// 确认消息，有确定和取消按钮
        /// </summary>
        public static void OpenConfirmMessage(string message, Action<bool> callback, Type type = null)
        {
            Show(new SysInfoNew(message, MessageBoxButton.OKCancel, MainCanvas, callback, type));
        }

        /// <summary>
        /// 删除/保存确认，取消时另外调用 cancelCallBack
        /// </summary>
        public static void OpenDelConfirm(string message, Action<bool> callback, Type type = null, Action<bool> cancelCallBack = null)
        {
            Show(new DelConfirm(message, MessageBoxButton.OKCancel, MainCanvas, callback, type, cancelCallBack));
        }

        /// <summary>
        /// 关闭最后弹出的窗口
        /// </summary>
        public static void CloseLastWindow()
        {
            var window = GetLastWindowObject();
            if (window != null)
            {
                // Does nothing when no popup is open; within this class the list changes only
                // through Show and RemoveItem.
                window.Cancel();
            }
        }

        /// <summary>
        /// 最后弹出的窗口，没有时返回 null
        /// </summary>
        public static IMessageWindow GetLastWindowObject()
        {
            return windows.Count > 0 ? windows[windows.Count - 1] : null;
        }

        /// <summary>
        /// 窗口已从画布移除后，从列表中去掉最后弹出的窗口
        /// </summary>
        public static void RemoveItem()
        {
            if (windows.Count > 0)
            {
                windows.RemoveAt(windows.Count - 1);
            }
        }

        private static void Show(IMessageWindow window)
        {
            // The window is pushed before Show, so code run during Show already sees it as the
            // last one.
            windows.Add(window);
            window.Show();
        }
    }
}
