/*
 * Code-behind for two maintenance buttons. One clears cached data through SysBiz.ClearCache and
 * reports the outcome. The other asks for a password, copies the local database to a timestamped
 * backup, calls SysBiz.ClearAll, launches a restart client and exits the process. Both handlers
 * treat sender as a Button and swap its Content for a progress text. Whenever they fail, they put
 * back the Content saved at the start.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls.Action;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.SysPlugin.Model;
using GalaSoft.MvvmLight.Threading;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// ClearCacheView.xaml 的交互逻辑
    /// </summary>
    public partial class ClearCacheView : UserControl
    {
        public ClearCacheView()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Runs ClearCache on a separate task but waits for it here, so the handler continues only
        /// after the clear has finished. An exception inside the task surfaces from WaitAll as an
        /// AggregateException and lands in the catch.
        /// </summary>
        private void ClearSync_OnClick(object sender, RoutedEventArgs e)
        {
            ((Button) sender).IsEnabled = false;
            // Saved so that both the success path and the failure path can put the original label
            // back.
            object contentObj = ((Button) sender).Content;
            ((Button) sender).Content = "正在清除";

            try
            {
                Task clearTask = new Task(() =>
                {
                    SysBiz biz = new SysBiz();
                    biz.ClearCache();
                });
                clearTask.Start();
                Task.WaitAll(clearTask);

                TipMessageManager.ShowMessage("清除完成");
                ((Button) sender).IsEnabled = true;
                ((Button) sender).Content = contentObj;
            }
            catch
            {
                TipMessageManager.ShowMessage("清除失败，请重试");
                ((Button) sender).IsEnabled = true;
                ((Button) sender).Content = contentObj;
            }
        }

        /// <summary>
        /// Opens a password popup whose callback backs up the database, then clears and restarts
        /// the application. The callback returns 0 in every case, whether it stops early, fails the
        /// backup or goes ahead.
        /// </summary>
        private void ClearAll_OnClick(object sender, RoutedEventArgs e)
        {
            Loger.WriteErrorLog("准备开始系统重建：");
            object contentObj = ((Button) sender).Content;

            // Shortcut keys are reset to their defaults before the popup appears, so this happens
            // even if the rebuild never runs.
            KeyboardManager.Instance.ResetToDefaultKey();

            InputStorePass pass = new InputStorePass((pas) =>
            {
                // An empty or null password ends the callback with nothing backed up or cleared.
                if (String.IsNullOrEmpty(pas))
                {
                    return 0;
                }

                String sourceFilePath = Environment.CurrentDirectory + @"\assets\BFRetail.db";
                // The backup is named MiraDex plus a 14-digit yyyyMMddHHmmss stamp plus _bak.db.
                // File.Copy will not overwrite, so a second backup in the same second fails.
                String desFilePath = Environment.CurrentDirectory +
                                     String.Format(@"\assets\MiraDex{0}_bak.db",
                                         DateTime.Now.ToString("yyyyMMddHHmmss"));
                #region 备份数据库

                // The backup must succeed before anything is cleared. On failure the button is
                // restored, the message and both paths are logged, and the rebuild is abandoned.
                try
                {
                    Loger.WriteErrorLog("开始备份数据库：");
                    File.Copy(sourceFilePath, desFilePath);
                    Loger.WriteErrorLog("备份数据库完成。");
                }
                catch (Exception ex)
                {
                    TipMessageManager.ShowMessage("系统重建备份失败，请确认以管理员方式运行软件");
                    ((Button) sender).IsEnabled = true;
                    Loger.WriteErrorLog(ex.Message);
                    ((Button) sender).Content = contentObj;
                    Loger.WriteErrorLog(sourceFilePath);
                    Loger.WriteErrorLog(desFilePath);
                    return (0);
                }

                #endregion

                // CheckBeginInvokeOnUI runs the action at once when already on the UI thread and
                // otherwise queues it to the dispatcher, so the button and window calls below run
                // on the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    Loger.WriteErrorLog("正式开始系统重建:");
                    ((Button) sender).IsEnabled = false;
                    ((Button) sender).Content = "正在重建，请稍候...";

                    try
                    {
                        SysBiz biz = new SysBiz();
                        biz.ClearAll();
                        Loger.WriteErrorLog("系统重建完成，开始重启客户端。");
                        // The restart client starts with no window and all three standard streams
                        // redirected. It starts before the main window closes and Environment.Exit
                        // ends this process, so nothing after Exit runs.
                        System.Diagnostics.Process p1 = new Process();
                        ProcessStartInfo startInfo = new ProcessStartInfo(Environment.CurrentDirectory + @"\Welrera.Retail.Restart.Client.exe");
                        startInfo.UseShellExecute = false;
                        startInfo.RedirectStandardOutput = true;
                        startInfo.RedirectStandardError = true;
                        startInfo.RedirectStandardInput = true;
                        startInfo.CreateNoWindow = true;
                        p1.StartInfo = startInfo;
                        p1.Start();

                        Application.Current.MainWindow.Close();
                        Environment.Exit(Environment.ExitCode);
                    }
                    catch (Exception ex)
                    {
                        // If ClearAll or starting the restart client throws, the process keeps
                        // running with the button re-enabled, and the backup file stays on disk.
                        Loger.WriteErrorLog("系统重建失败。", ex);
                        TipMessageManager.ShowMessage("系统重建失败，请重试");
                        ((Button) sender).IsEnabled = true;
                        ((Button) sender).Content = contentObj;
                    }
                });
                return (0);
            }, OperatorEventLogEnum.删除本地数据, null);

            // Shows the password dialog at 540 by 220 with a store-manager confirmation title.
            PopWindowHelperNew.PopWindow(pass, 540, 220, "店长确认");
        }
    }
}
