/*
 * Queues work onto a WPF control's dispatcher and wraps each run in a TimeCost scope labelled
 * "Control.Invoke" with 500.
 */
using System;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 控件帮助类
    /// </summary>
    public static class ControlHelper
    {
        /// <summary>
        /// 用于防止跨线程调用问题,执行方法时带TIMECOST
        /// </summary>
        /// <param name="control"></param>
        /// <param name="method"></param>
        public static void Invoke(this Control control, Action method)
        {
            // BeginInvoke returns at once and method runs later on the control's thread, so its
            // effects are not yet visible to the caller.
            control.Dispatcher.BeginInvoke(new Action(() => {
                using (new TimeCost("Control.Invoke", 500))
                {
                    method();
                }
            }));
        }
    }
}
