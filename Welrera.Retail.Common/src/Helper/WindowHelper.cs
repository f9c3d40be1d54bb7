/*
 * Static helpers for the application's main window and process: its start folder, restarting
 * through a separate restart executable, dragging and minimizing the main window, and sizing a
 * window to the primary screen. IsMax is shared static state that minimizing sets to false.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;

namespace Welrera.Retail.Common.Helper
{
    public class WindowHelper
    {
        public static readonly string AppStartPath = AppDomain.CurrentDomain.BaseDirectory;
        public static bool IsMax = false;


        public static void Restart()
        {
            Process p = new Process();
            // The path is built from AppStartPath, not the current working directory, so it
            // does not depend on where the process was started.
            ProcessStartInfo i = new ProcessStartInfo(System.IO.Path.Combine(AppStartPath, "IMS.ReStart.exe"));
            p.StartInfo = i;
            // This only launches the restart executable; the current process keeps running.
            p.Start();
        }

        public static void InitMaxButtonStyle(Button button)
        {

        }

        public static Window GetMainWindow()
        {
            return Application.Current.MainWindow;
        }

        public static void DragMoveWindow()
        {
            try
            {
                // DragMove throws if the left mouse button is not pressed, and the empty catch
                // ignores that.
                GetMainWindow().DragMove();
            }
            catch { }
        }

        public static void MinWindow()
        {
            IsMax = false;
            GetMainWindow().WindowState = WindowState.Minimized;
        }

        public static void MaxWindow(Window window)
        {
            // Sizes the window to the whole primary screen at its top-left corner instead of using
            // WindowState.Maximized.
            window.Left = 0;
            window.Top = 0;
            window.Width = SystemParameters.PrimaryScreenWidth;
            window.Height = SystemParameters.PrimaryScreenHeight;
            window.AllowDrop = false;
            // Logs the screen height as reported by WinForms, in physical pixels, next to the WPF
            // value in device-independent units; the two differ under display scaling.
            Loger.WriteErrorLog(string.Format("sysheight={0},pri={1}",
                System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height,
                SystemParameters.PrimaryScreenHeight));
        }

        private static void MaxWindowStyle(Button button)
        {
        }

        private static void MinWindowStyle(Button button)
        {
        }

        public static bool IsSmallWindow
        {
            get
            {
                // True when the primary screen is narrower than 1000 device-independent units.
                return SystemParameters.PrimaryScreenWidth < 1000;
            }
        }
        public static void ShowHelpDocument()
        {
        }
    }

}
