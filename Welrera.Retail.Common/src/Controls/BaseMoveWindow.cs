/*
 * Lets a UserControl hosted in a Canvas be dragged with the left mouse button by rewriting its
 * Canvas.Top and Canvas.Left. A press records the pointer position relative to the window and
 * captures the mouse. Each move shifts the control by how far the pointer moved since the last
 * event. Release ends the drag and restores the cursor and opacity.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Welrera.Retail.Common.Controls
{
    public class BaseMoveWindow : UserControl
    {
        /// <summary>
        /// Pointer position from the previous event, relative to the window root, so each move
        /// applies only the change since then.
        /// </summary>
        protected Point movePoint;

        protected bool IsMove = false;

        public BaseMoveWindow()
        {
            this.MouseLeftButtonDown += (sender, e) =>
            {
                movePoint = e.GetPosition(null);
                // Capture keeps MouseMove and MouseLeftButtonUp coming to this control even if a
                // fast drag takes the pointer outside it.
                this.CaptureMouse();
                this.Cursor = Cursors.Hand;
                IsMove = true;
            };

            this.MouseMove += (sender, e) =>
            {
                if (IsMove)
                {
                    this.Opacity = 0.7;
                    var distianceY = e.GetPosition(null).Y - movePoint.Y;
                    var distianceX = e.GetPosition(null).X - movePoint.X;
                    // Canvas.Top and Canvas.Left default to NaN when never set, and the Canvas
                    // then lays the control out at 0, so NaN is treated as 0 here.
                    var currentTop = (double)this.GetValue(Canvas.TopProperty);
                    var currentLeft = (double)this.GetValue(Canvas.LeftProperty);
                    var newTop = distianceY + (double.IsNaN(currentTop) ? 0 : currentTop);
                    var newLeft = distianceX + (double.IsNaN(currentLeft) ? 0 : currentLeft);
                    this.SetValue(Canvas.TopProperty, newTop);
                    this.SetValue(Canvas.LeftProperty, newLeft);
                    // Storing the position again keeps each step incremental: pointer X going 100,
                    // 110, 115 moves the control by 10 and then by 5, not 10 and then 15.
                    movePoint = e.GetPosition(null);
                }
            };

            this.MouseLeftButtonUp += (sender, e) =>
            {
                var ele = sender as FrameworkElement;
                IsMove = false;
                this.ReleaseMouseCapture();
                this.Cursor = null;
                this.Opacity = 1;
                movePoint.X = movePoint.Y = 0;
            };
        }
    }
}
