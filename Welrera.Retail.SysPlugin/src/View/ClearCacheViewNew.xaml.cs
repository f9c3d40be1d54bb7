/*
 * Code-behind for the cache and rebuild page, whose two button handlers call into SysBiz.
 * ClearSync_OnClick clears the cache while the button shows a busy state. ClearAll_OnClick asks
 * for a store password, backs up the local database file, rebuilds the data through
 * SysBiz.ClearAll, starts the restart helper and exits. Both handlers treat the sender as the
 * clicked Button, disable it while working and put back its original content when something fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.SysPlugin.Model;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.SysPlugin.ViewModel;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Controls.Action;
using Welrera.Retail.Common.CommonEnums;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// ClearCacheViewNew.xaml 的交互逻辑
    /// </summary>
    public partial class ClearCacheViewNew : UserControl
    {
        public ClearCacheViewNew()
        {
            this.InitializeComponent();
          
        }

        private void ClearSync_OnClick(object sender, RoutedEventArgs e)
        {
            (sender as Button).IsEnabled = false;
            var old = (sender as Button).Content;
            (sender as Button).Content = "正在清除";
            try
            {
                //重建数据库
                SysBiz biz = new SysBiz();
                // The clear runs on a worker task, but WaitAll blocks the UI thread until
                // ClearCache returns. An exception thrown inside arrives wrapped in an
                // AggregateException and is caught by the bare catch.
                System.Threading.Tasks.Task tx = new System.Threading.Tasks.Task(() =>
                {
                    biz.ClearCache();
                });
                tx.Start();
                System.Threading.Tasks.Task.WaitAll(tx);
                TipMessageManager.ShowMessage("清除完成");
                (sender as Button).IsEnabled = true;
                (sender as Button).Content = old;

            }
            catch 
            {
                TipMessageManager.ShowMessage("清除失败，请重试");
                (sender as Button).IsEnabled = true;
                (sender as Button).Content = old;
            }
        }
        private void ClearAll_OnClick(object sender, RoutedEventArgs e)
        {
            Loger.WriteErrorLog("准备开始系统重建：");
            var old = (sender as Button).Content;

            // Shortcuts are reset to their defaults before the password dialog opens, whether or
            // not the rebuild goes ahead.
            KeyboardManager.Instance.ResetToDefaultKey();
           
            InputStorePass view = new InputStorePass(
                (pass) =>
                {
                    // A null or empty password aborts before any backup or rebuild; the callback
                    // returns 0 on every path.
                    if(string.IsNullOrEmpty(pass))
                    {
                        return 0;
                    }
                    //确认后
                    string orgFile = System.Environment.CurrentDirectory + "\\assets\\BFRetail.db";
                    // The backup name embeds a 14-digit yyyyMMddHHmmss timestamp. Both paths
                    // resolve against the current working directory, not the assembly folder.
                    string destFile = System.Environment.CurrentDirectory + $@"\assets\MiraDex{System.DateTime.Now.ToString("yyyyMMddHHmmss")}_bak.db";
                    try
                    {
                        Loger.WriteErrorLog("开始备份数据库：");
                        // File.Copy does not overwrite, so a second rebuild within the same second
                        // fails here. Any copy failure stops the rebuild before data is touched.
                        System.IO.File.Copy(orgFile, destFile);
                        Loger.WriteErrorLog("备份数据库完成。");
                    }
                    catch (Exception ex)
                    {
                        TipMessageManager.ShowMessage("系统重建备份失败，请确认以管理员方式运行软件");
                        (sender as Button).IsEnabled = true;
                        Loger.WriteErrorLog(ex.Message);
                        (sender as Button).Content = old;
                        Loger.WriteErrorLog(orgFile);
                        Loger.WriteErrorLog(destFile);
                        return 0;
                    }
                    
                    // The rebuild is marshalled to the UI thread because it updates the button and
                    // closes the main window. CheckBeginInvokeOnUI runs it at once when already on
                    // that thread and queues it otherwise.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Loger.WriteErrorLog("正式开始系统重建:");

                        (sender as Button).IsEnabled = false;
                        (sender as Button).Content = "正在重建，请稍候...";
                        try
                        {
                            //打开启动新增界面
                            var msg = string.Format("{0}|{1}", 0, (int)UpdateMsgType.更新数据库表);
                            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(msg, MessengerEnum.UpdateSystem);

                            //重建数据库
                            SysBiz biz = new SysBiz();
                           
                            // If ClearAll or the restart launch throws, the button is restored and
                            // the process keeps running.
                            biz.ClearAll();

                            Loger.WriteErrorLog("系统重建完成，开始重启客户端。");

                            System.Diagnostics.Process proc = new System.Diagnostics.Process();

                            var psi = new System.Diagnostics.ProcessStartInfo(Environment.CurrentDirectory +"\\Welrera.Retail.Restart.Client.exe");
                            psi.UseShellExecute = false;
                            psi.RedirectStandardOutput = true;
                            psi.RedirectStandardError = true;
                            psi.RedirectStandardInput = true;
                            psi.CreateNoWindow = true;
                            proc.StartInfo = psi;
                            proc.Start();

                            // The main window is closed before Exit; the restart helper was
                            // started from the working directory just above.
                            Application.Current.MainWindow.Close();
                            Environment.Exit(Environment.ExitCode);
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteErrorLog("系统重建失败。", ex);
                            TipMessageManager.ShowMessage("系统重建失败，请重试");
                            (sender as Button).IsEnabled = true;
                            (sender as Button).Content = old;
                        }
                    });
                    return 0;
                }, OperatorEventLogEnum.系统重建, null);
            // The confirmation dialog is shown at 540 by 220, and the backup and rebuild happen
            // only when InputStorePass invokes the callback.
            PopWindowHelperNew.PopWindow(view, 540, 220, "店长确认");
        }
    }
}
