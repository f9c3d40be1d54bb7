/*
 * Finds another running copy of this program and brings its window forward, using process name and
 * main executable path to identify copies. RunningInstance returns the first process that has the
 * same name as the given one, a different Id, and the same main module file. HandleRunningInstance
 * then shows that process's main window and puts it in the foreground.
 */
using System.Diagnostics;
using System.Windows;
using System.Runtime.InteropServices;

namespace Welrera.Retail.Common.Helper
{
    public class OneProcessInstanceHelper
    {
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(System.IntPtr hWnd, int cmdShow);

        [DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr hWnd);

        public static Process RunningInstance(Process current)
        {
            if (current == null)
                return null;
            Process[] processes =
                Process.GetProcessesByName(current.ProcessName);

            // The Id check skips the current process, which always matches its own name.
            foreach (Process process in processes)
            {
                if (process.Id != current.Id)
                {
                    try
                    {
                        // The path comparison excludes unrelated programs that share the process
                        // name but run from a different file.
                        if (process.MainModule.FileName == current.MainModule.FileName)
                        {
                            return process;
                        }
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // A process that cannot be opened is skipped.
                    }
                }
            }
            return null;
        }

        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 1);
            SetForegroundWindow(instance.MainWindowHandle);
        }

        /// <summary>
        /// 处理未捕获异常
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="args"></param>
        public static void Application_Error(object obj, System.Threading.ThreadExceptionEventArgs args)
        {
        }
    }
}
