/*
 * Draws short-lived tips and a single loading indicator, with an optional mask, onto one shared
 * canvas that the client assigns. Every public call goes through OnUI. While the canvas is unset,
 * OnUI drops the request and logs it; otherwise it runs the request on the canvas thread. The
 * loading and mask fields track the current elements so they can be replaced or removed. Tips are
 * not tracked, and each one removes itself after three seconds. By Z-index, the mask sits lowest,
 * then the loading indicator, then the tips.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Welrera.Retail.Common.Controls;

namespace Welrera.Retail.Common.Message
{
    /// <summary>
    /// 在主画布上显示提示信息和加载中动画
    /// </summary>
    public static class TipMessageManager
    {
        /// <summary>
        /// 主画布，启动时由客户端设置
        /// </summary>
        public static Canvas canvas;

        private static MyLoading loading;
        private static Rectangle mask;

        /// <summary>
        /// 显示提示信息，3秒后消失
        /// </summary>
        public static void ShowMessage(string message)
        {
            ShowTip(message, () => { var tip = new Tip(); tip.SetMessage(message); return tip; });
        }

        /// <summary>
        /// 显示库存提示，3秒后消失
        /// </summary>
        public static void ShowStockMessage(string message)
        {
            ShowTip(message, () => { var tip = new TipStock(); tip.SetMessage(message); return tip; });
        }

        /// <summary>
        /// 显示加载中；isMask 为 true 时同时遮住画布，禁止操作
        /// </summary>
        public static void ShowLoading(string message, bool isMask)
        {
            OnUI(() =>
            {
                // Clears any earlier loading indicator and mask first, so the canvas holds at most
                // one of each.
                CloseLoadingNow(true);
                if (isMask)
                {
                    // The mask is sized to the canvas at this moment and does not follow later
                    // resizes.
                    mask = new Rectangle { Width = canvas.ActualWidth, Height = canvas.ActualHeight, Fill = new SolidColorBrush(Color.FromArgb(60, 55, 56, 57)) };
                    Panel.SetZIndex(mask, 9998);
                    canvas.Children.Add(mask);
                }
                loading = new MyLoading { Message = message };
                Panel.SetZIndex(loading, 9999);
                Canvas.SetLeft(loading, canvas.ActualWidth / 2 - 55);
                Canvas.SetTop(loading, canvas.ActualHeight / 2 - 55);
                canvas.Children.Add(loading);
            });
        }

        /// <summary>
        /// 更新加载中的文字，没有显示加载中时先显示
        /// </summary>
        public static void UpdateMessage(string message, bool isMask)
        {
            OnUI(() =>
            {
                if (loading == null)
                    ShowLoading(message, isMask);
                else
                    loading.Message = message;
            });
        }

        /// <summary>
        /// 关闭加载中；isMask 为 true 时同时移除遮罩
        /// </summary>
        public static void CloseLoading(bool isMask = false)
        {
            // The default false leaves the mask in place, so a masked loading needs
            // CloseLoading(true) to remove it.
            OnUI(() => CloseLoadingNow(isMask));
        }

        /// <summary>
        /// Edits the canvas children directly, so it must run on the canvas thread; callers reach
        /// it only through OnUI.
        /// </summary>
        private static void CloseLoadingNow(bool isMask)
        {
            if (loading != null)
            {
                canvas.Children.Remove(loading);
                loading = null;
            }
            if (isMask && mask != null)
            {
                canvas.Children.Remove(mask);
                mask = null;
            }
        }

        private static void ShowTip(string message, Func<FrameworkElement> create)
        {
            OnUI(() =>
            {
                var tip = create();
                Panel.SetZIndex(tip, 10000);
                // Actual sizes are only known after layout, so centring waits for Loaded.
                tip.Loaded += (s, e) =>
                {
                    Canvas.SetLeft(tip, (canvas.ActualWidth - tip.ActualWidth) / 2);
                    Canvas.SetTop(tip, (canvas.ActualHeight - tip.ActualHeight) / 2);
                };
                canvas.Children.Add(tip);
                // Each tip has its own timer, so overlapping calls stack tips that expire
                // independently.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    canvas.Children.Remove(tip);
                };
                timer.Start();
            });
        }

        /// <summary>
        /// 在界面线程执行；没有画布时只写日志
        /// </summary>
        private static void OnUI(Action action)
        {
            if (canvas == null)
            {
                Loger.WriteLog("TipMessageManager: 主画布未设置");
                return;
            }
            // Off the UI thread, BeginInvoke queues the work and returns at once, so the element
            // may not exist yet when the call returns.
            if (canvas.Dispatcher.CheckAccess())
                action();
            else
                canvas.Dispatcher.BeginInvoke(action);
        }
    }
}
