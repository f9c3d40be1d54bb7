/*
 * Base window with no title bar or border and only a minimize option, which the user drags by
 * holding the left button anywhere on it. isMove is set on button down and cleared on button up,
 * and each mouse move while it is set and CanMove is true calls DragMove. A derived window may
 * call InitialTray to put an icon in the system tray; left-clicking that icon restores and
 * activates the window, and the icon is disposed when the window starts closing.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Forms;
using System.Drawing;


namespace Welrera.Retail.Common.Controls
{
    public class BaseWindow : Window
    {
        NotifyIcon notifyIcon = null;

        volatile bool isMove=false;

        /// <summary>
        /// Derived windows set this to false to stop dragging.
        /// </summary>
        protected Boolean CanMove = true;

        public BaseWindow()
        {
            ResizeMode = ResizeMode.CanMinimize;

            WindowStyle = WindowStyle.None;
            WindowState = WindowState.Normal;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            

            this.MouseLeftButtonDown += new MouseButtonEventHandler(Window_MouseLeftButtonDown);
            this.MouseLeftButtonUp += new MouseButtonEventHandler(Window_MouseLeftButtonUp);
            this.MouseMove += new System.Windows.Input.MouseEventHandler(Window_MouseMove);

            // Hooked to Closing, so the tray icon is disposed as the window begins to close.
            this.Closing += new System.ComponentModel.CancelEventHandler(BaseWindow_Closed);
            
        }



        void BaseWindow_Closed(object sender, EventArgs e)
        {
            if(notifyIcon!=null)
            {
                notifyIcon.Dispose();
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMove = true;
        }
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMove = false;
        }
        private void Window_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (isMove && CanMove)
                {
                    // DragMove throws InvalidOperationException if the left button is no longer
                    // down; any exception here is caught and ignored.
                    DragMove();
                }
            }
            catch {
            }
        }

        protected void InitialTray(string icoPath,string message)
        {
            notifyIcon = new NotifyIcon();
            notifyIcon.BalloonTipText = message; //设置提示消息
            notifyIcon.Text = message;
            notifyIcon.Icon = new System.Drawing.Icon(icoPath);
            notifyIcon.Visible = true;
            // The balloon tip is asked to stay for 2000 milliseconds.
            notifyIcon.ShowBalloonTip(2000);
            notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(notifyIcon_MouseClick);
        }

        private void exit_Click(object sender, EventArgs e)
        {
            // Closes the application's main window, then ends the process with the current exit
            // code.
            System.Windows.Application.Current.MainWindow.Close();
            System.Environment.Exit(System.Environment.ExitCode);
        }
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Restores the window from minimized before bringing it to the front.
                WindowState = WindowState.Normal;
                Activate();
            }
        }
    }
}
