/*
 * Starts the client by configuring logging and then passing two gates before the login window
 * appears. If another instance is already running, it is handed to
 * OneProcessInstanceHelper.HandleRunningInstance and this process shuts down. If database
 * initialisation fails, the process also shuts down. Otherwise the login window becomes the
 * application's main window and is kept in the static log field. LogSuccess later relies on that
 * field when it swaps in MainWindow.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Client.Init;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 程序入口：单实例检查、数据库初始化，然后显示登录窗口
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 当前窗口的画布，提示信息和弹出窗口画在上面
        /// </summary>
        public static Canvas MainCanvas;
        public static LoginNew log;
        public static InitDataWindow initDataWindow;
        public static RebulidTip rebulidTip;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            Loger.Init(AppDomain.CurrentDomain.BaseDirectory + "log4net.config");
            var running = OneProcessInstanceHelper.RunningInstance(Process.GetCurrentProcess());
            if (running != null)
            {
                OneProcessInstanceHelper.HandleRunningInstance(running);
                Shutdown();
                return;
            }
            if (!DbInit.DataBaseInit())
            {
                Shutdown();
                return;
            }
            // MvvmLight captures the UI dispatcher here. This has to happen before any window
            // calls DispatcherHelper.CheckBeginInvokeOnUI, and the login and main windows both do.
            DispatcherHelper.Initialize();
            log = new LoginNew();
            MainWindow = log;
            log.Show();
        }

        /// <summary>
        /// 登录成功：打开主窗口，隐藏登录窗口
        /// </summary>
        public static void LogSuccess()
        {
            var main = new MainWindow();
            Current.MainWindow = main;
            main.Show();
            // Hide, not Close, so App.log still refers to a live window after the switch.
            log.Hide();
        }
    }
}
