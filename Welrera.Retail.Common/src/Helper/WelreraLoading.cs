/*
 * Runs an action on a pool thread and, if it is still running after the delay, shows a masked
 * loading indicator. The calling UI thread keeps pumping messages until the action ends. The
 * indicator stays up after Invoke returns until Dispose closes it, so callers wrap Invoke in a
 * using block.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 加载中：操作在后台线程执行，超过延时仍未结束时在主画布上显示加载中并遮住画布，操作结束后才返回
    /// </summary>
    public class WelreraLoading : IDisposable
    {
        private readonly string message;
        private readonly int delay;
        private readonly Action completed;

        /// <param name="message">加载中的文字</param>
        /// <param name="delay">显示加载中之前等待的毫秒数</param>
        /// <param name="completed">操作结束后在当前线程执行，可为 null</param>
        public WelreraLoading(string message, int delay = 0, Action completed = null)
        {
            this.message = message;
            this.delay = delay;
            this.completed = completed;
        }

        /// <summary>
        /// 执行操作；等待期间当前线程继续处理界面消息，出错只写日志
        /// </summary>
        public void Invoke(Action action)
        {
            var task = Task.Run(action);
            // A task that finishes within the delay skips both the indicator and the nested frame;
            // with delay 0 the indicator appears unless the task is already done.
            if (!task.Wait(delay))
            {
                TipMessageManager.ShowLoading(message, true);
                // The calling thread's dispatcher is captured so that the continuation, which runs
                // off the UI thread, can end the frame on it.
                var dispatcher = Dispatcher.CurrentDispatcher;
                var frame = new DispatcherFrame();
                task.ContinueWith(t => dispatcher.BeginInvoke(new Action(() => frame.Continue = false)));
                // Blocks in a nested message loop until the continuation sets Continue to false.
                Dispatcher.PushFrame(frame);
            }
            if (task.IsFaulted)
            {
                // Only the first inner exception is logged.
                Loger.WriteErrorLog(message, task.Exception.InnerException);
            }
            completed?.Invoke();
        }

        /// <summary>
        /// 关闭加载中和遮罩
        /// </summary>
        public void Dispose()
        {
            TipMessageManager.CloseLoading(true);
        }
    }
}
