/*
 * Borderless, transparent window base that the user can drag by holding the left mouse button
 * anywhere on it, and that F11 switches between maximized and normal.
 */
using System.Windows;
using System.Windows.Input;

namespace Welrera.Retail.Common.Controls
{
    public class ScrenStateBase : Window
    {
        public ScrenStateBase()
        {
            this.KeyDown += Window_KeyDown;
            WindowStyle = WindowStyle.None;
            // WPF accepts AllowsTransparency only with WindowStyle None and only before the window
            // is shown, so both are set here in the constructor, with the style first.
            AllowsTransparency = true;
            this.MouseLeftButtonDown += Window_MouseLeftButtonDown;
            this.MouseLeftButtonUp += Window_MouseLeftButtonUp;
            this.MouseMove += ScrenStateBase_MouseMove;
        }

        private volatile bool isMove;

        void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isMove = true;
        }

        void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isMove = false;
        }

        void ScrenStateBase_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isMove)
                {
                    // DragMove throws when the left button is not down, for example when a move
                    // follows a release that was missed; the empty catch ignores that.
                    this.DragMove();
                }
            }
            catch { }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F11)
            {
                if (this.WindowState == WindowState.Maximized)
                {
                    this.WindowState = WindowState.Normal;
                }
                else
                {
                    this.WindowState = WindowState.Maximized;
                }
            }
        }
    }
}
