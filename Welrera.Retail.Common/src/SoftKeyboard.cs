/*
 * Opens the Windows on-screen keyboard (osk.exe in the system directory) and positions it, through
 * one shared instance. Start turns off WOW64 file-system redirection so the System32 path
 * resolves. It then either shows an already open window found by its title, or starts a new
 * process, waits for its window and moves it with SetWindowPos. Non-administrators start it with
 * runas elevation. The started process is kept in softboardPro, which Close uses to kill it.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Diagnostics;
using System.Security.Principal;

namespace Welrera.Retail.Common
{
    public class SoftKeyboard : IKeyboard
    {
        /// <summary>
        /// Created once at type initialization; the private constructor leaves Instance as the only
        /// way to obtain the object.
        /// </summary>
        private static readonly SoftKeyboard instance = new SoftKeyboard();
        private SoftKeyboard()
        {

        }
        /// <summary>
        /// Holds only a process this instance started; a keyboard window opened any other way is
        /// never tracked, so Close cannot end it.
        /// </summary>
        private Process softboardPro = null;      

        /// <summary>
        /// 获取系统软键盘实例
        /// </summary>
        public static SoftKeyboard Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// 启动系统键盘
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="cx"></param>
        /// <param name="cy"></param>
        public void Start(int x, int y, int cx, int cy)
        {
            // A zero width falls back to 800 and a zero height to 270.
            cx = cx == 0 ? 800 : cx;
            cy = cy == 0 ? 270 : cy;

            /// 如果是64位系统要禁用WOW64重定向 ，QUOTE：http://msdn.microsoft.com/en-us/library/aa384187(v=vs.85).aspx
            /// Vista以上操作系统使用软键盘报客户端抢占权限。
            #region 禁用WOW64重定向

            IntPtr intPtr = new IntPtr();

            /// 禁用WOW64重定向（否则读取不到System32下的文件）
            if (!Wow64DisableWow64FsRedirection(ref intPtr))
            {
                // A failed disable is only logged, and Start carries on.
                Loger.WriteErrorLog("禁用重定向失败！");
            }

            //判断系统软键盘是否存在
            if (!File.Exists(Path.Combine(Environment.SystemDirectory, "osk.exe")))
            {
                MessageBox.Show("系统软键盘不存在！");
                return;
            }

            #endregion

            try
            {
                //查询打开已经打开的软键盘窗口
                IntPtr iteMailWindow = FindWindow(null, "屏幕键盘");

                //如果查询到窗口则直接设置窗口位置
                if ((int)iteMailWindow > 0)
                {
                    // The window is looked up five more times at 100 ms intervals, about half a
                    // second in all, and only the last lookup is used; it is then shown with
                    // command 1.
                    IntPtr p1 = IntPtr.Zero;
                    for (int i = 0; i < 5; i++)
                    {
                        Thread.Sleep(100);
                        p1 = FindWindow(null, "屏幕键盘");
                    }
                    if (p1 != IntPtr.Zero)
                    {
                        ShowWindow(p1, 1);
                    }
                    // In this path x, y, cx and cy are ignored and the existing window is not
                    // moved.
                    return;
                }

                // A new process is started only when none is tracked or the tracked one has
                // exited.
                if (softboardPro==null || softboardPro.HasExited)
                {                    
                    softboardPro = new Process();
                    softboardPro.StartInfo.FileName = Path.Combine(Environment.SystemDirectory, "osk.exe");
                    WindowsIdentity wi = WindowsIdentity.GetCurrent();
                    WindowsPrincipal wp = new WindowsPrincipal(wi);
                    if (!wp.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        // runas requests elevation; if the user declines, Process.Start throws a
                        // Win32Exception.
                        softboardPro.StartInfo.Verb = "runas";//只有管理员才允许启动进程
                    }

                    try
                    {
                        softboardPro.Start();
                    }
                    catch
                    {
                        // Clearing the field before rethrowing makes the next Start launch afresh
                        // instead of querying a process that never started.
                        softboardPro = null;
                        throw;
                    }
                    
                    // Requires Application.Current.MainWindow. Its handle is passed as the
                    // insert-after window, but SWP_NOZORDER makes SetWindowPos ignore it.
                    WindowInteropHelper mainWindowHelper = new WindowInteropHelper(Application.Current.MainWindow);

                    //尝试获取软键盘窗口句柄
                    IntPtr ptr = IntPtr.Zero;

                    // Polls every 100 ms on the calling thread until the process main window or a
                    // window with this title appears, or the process exits.
                    while (IntPtr.Zero == ptr && !softboardPro.HasExited)
                    {
                        Thread.Sleep(100);
                        // Refresh discards cached process data so MainWindowHandle is read again
                        // on each pass.
                        softboardPro.Refresh();
                        ptr = softboardPro.MainWindowHandle;
                        if (IntPtr.Zero == ptr)
                        {
                            ptr = FindWindow(null, "屏幕键盘");
                        }
                    }

                    //调用API设置窗口位置
                    SetWindowPos(ptr, mainWindowHelper.Handle, x, y, cx, cy, SWP_SHOWWINDOW | SWP_NOZORDER);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on every exit from the try and restores redirection with the value saved by
                // the disable call.
                Wow64RevertWow64FsRedirection(intPtr);
            }
        }

        /// <summary>
        /// Places an 800×270 keyboard a quarter of the screen width from the left and 370 px above
        /// the bottom of the primary screen. On 1920×1080, x is 480 and y is 710, leaving 100 px
        /// below the keyboard.
        /// </summary>
        public void Start()
        {
            int primaryScreenWidth = Convert.ToInt32(SystemParameters.PrimaryScreenWidth);
            int primaryScreenHeight = Convert.ToInt32(SystemParameters.PrimaryScreenHeight);

            int x =primaryScreenWidth/4;
            int y =primaryScreenHeight-270-100;;
            Start(x, y, 800, 270);
        }

        /// <summary>
        /// 关闭操作系统键盘
        /// </summary>
        public void Close()
        {
            try
            {
                // Only a tracked, still-running process is killed; otherwise nothing happens.
                if (softboardPro !=null && !softboardPro.HasExited)
                {
                    softboardPro.Kill();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 禁用WOW64重定向
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);

        /// <summary>
        /// 启用WOW64重定向
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);       


        #region 使用Win32 API设置窗口位置

        /// <summary>
        /// Start combines SWP_SHOWWINDOW and SWP_NOZORDER: 0x0040 | 0x0004 = 0x0044.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetWindowPos(
            IntPtr hWnd,
            IntPtr hWndInsertAfter,
            int X,
            int Y,
            int cx,
            int cy,
            uint uFlags
        );

        /// <summary>
        /// 已知参数设置
        /// </summary>
        private const UInt32 SWP_NOSIZE = 0x0001;
        private const UInt32 SWP_NOMOVE = 0x0002;
        private const UInt32 SWP_NOZORDER = 0x0004;
        private const UInt32 SWP_NOREDRAW = 0x0008;
        private const UInt32 SWP_NOACTIVATE = 0x0010;

        private const UInt32 SWP_FRAMECHANGED = 0x0020;  /* The frame changed: send WM_NCCALCSIZE */
        private const UInt32 SWP_SHOWWINDOW = 0x0040;
        private const UInt32 SWP_HIDEWINDOW = 0x0080;
        private const UInt32 SWP_NOCOPYBITS = 0x0100;
        private const UInt32 SWP_NOOWNERZORDER = 0x0200;  /* Don't do owner Z ordering */
        private const UInt32 SWP_NOSENDCHANGING = 0x0400;  /* Don't send WM_WINDOWPOSCHANGING */

        #endregion

        #region 获取窗口句柄

        /// <summary>
        /// A null class name matches any class, so the lookup is by window title alone.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        #endregion

        #region 隐藏窗口
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        #endregion

    }
}
