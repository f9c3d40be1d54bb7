/*
 * Loading indicator control whose Message dependency property is copied into the txtloadMsg text
 * block by a change callback; it also holds a dispatcher timer and a helper that places ellipses
 * around a circle.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Welrera.Retail.Common.Controls
{
    public partial class MyLoading : UserControl
    {
        private readonly DispatcherTimer animationTimer;
        public string Message
        {
           //param2 is string, param3 is MyLoading class,(this)
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// WPF calls this only when Message actually changes value, and the owner type given in the
        /// registration makes obj a MyLoading.
        /// </summary>
        private static void MessagePropertyCallBack(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            MyLoading myLoading = obj as MyLoading;
            myLoading.txtloadMsg.Text =(string) e.NewValue;
        }
        public static readonly DependencyProperty MessageProperty =
        DependencyProperty.Register("Message", typeof(string), typeof(MyLoading), new PropertyMetadata(new PropertyChangedCallback(MessagePropertyCallBack)));

        public MyLoading()
        {
            InitializeComponent();
            // ContextIdle priority runs ticks after higher-priority dispatcher work, and the 50 ms
            // interval gives about 20 ticks per second.
            animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher);

            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 50);
        }

        /// <summary>
        /// Places the ellipse on a circle of radius 50 centred at (50,50), at an angle of offset +
        /// posOffSet*step radians; for example, angle 0 gives Left 50, Top 100, and π/2 gives Left
        /// 100, Top 50.
        /// </summary>
        private void SetPosition(Ellipse ellipse, double offset, double posOffSet, double step)
        {
            ellipse.SetValue(Canvas.LeftProperty, ((50.0 + (Math.Sin(offset + (posOffSet * step)) * 50.0))));
            ellipse.SetValue(Canvas.TopProperty, ((50.0 + (Math.Cos(offset + (posOffSet * step)) * 50.0))));
        }
    }
}
