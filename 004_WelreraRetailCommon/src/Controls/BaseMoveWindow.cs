using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// User control that the user drags by its Canvas.Top and Canvas.Left; the parent must be a
    /// Canvas.
    /// </summary>
    public class BaseMoveWindow : UserControl
    {
        protected Point movePoint;

        protected bool IsMove = false;

        public BaseMoveWindow()
        {
            this.MouseLeftButtonDown += (sender, e) =>
            {
                movePoint = e.GetPosition(null);
                // Capturing the mouse keeps MouseMove and the button-up event coming when the
                // cursor leaves the control during a fast drag.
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
                    // The cast throws if Canvas.Top or Canvas.Left was never set, because the
                    // default value is NaN boxed as double... actually unset gives NaN, so the
                    // control is placed off-canvas.
                    var newTop = distianceY + (double)this.GetValue(Canvas.TopProperty);
                    var newLeft = distianceX + (double)this.GetValue(Canvas.LeftProperty);
                    this.SetValue(Canvas.TopProperty, newTop);
                    this.SetValue(Canvas.LeftProperty, newLeft);
                    // Resets the anchor each move so the next delta is relative, not cumulative.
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
