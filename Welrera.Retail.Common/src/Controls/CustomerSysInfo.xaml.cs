/*
 * Shows a caller-supplied view inside a titled pop-up placed on a Canvas, which the user can drag
 * by holding the left button. A CustomerSysInfoViewModel built from the canvas, this control and
 * the callback does the showing and closing, and Show simply calls it. Cancel refuses to close
 * while the hosted view's SelectorBaseViewModel reports Handling, showing its HandleString
 * instead; otherwise it removes the view, closes the view model and passes false to the callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.Common.Controls.ViewModel;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    ///CustomerSysInfo.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSysInfo : UserControl, IMessageWindow
    {
        public CustomerSysInfo()
        {
            InitializeComponent();
        }
        Welrera.Retail.Common.Controls.ViewModel.CustomerSysInfoViewModel viewmodel;
        private Action<bool> callback;
        private UIElement content;
        /// <summary>
        /// The canvas this pop-up is positioned on.
        /// </summary>
        public Canvas parentCanvas;

        /// <summary>
        /// 菜单移动用的标志变量，点击时的位置
        /// </summary>
        protected Point movePoint;

        /// <summary>
        /// Reads and writes the attached Canvas.Top of this control; it is NaN until a value has
        /// been set.
        /// </summary>
        public double Canvas_Top
        {
            get { return Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        public double Canvas_Left
        {
            get { return Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        private Type parentUI;

        public Type ParentUI
        {
            get { return parentUI; }
            set { parentUI = value; }
        }
        protected bool IsMove = false;

        public CustomerSysInfo(string title, Canvas canvas, UIElement view, Type parentUI, Action<bool> callback)
            : this()
        {
            this.parentUI = parentUI;
            msg.Text = title;
            content = view;
            viewmodel = new CustomerSysInfoViewModel(canvas, this, callback);
            this.DataContext = viewmodel;
            this.callback = callback;

            // Stretching lets the hosted view fill layoutView.
            view.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            view.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            layoutView.Children.Add(view);
            parentCanvas = canvas;


            this.MouseLeftButtonDown += (sender, e) =>
            { // 左键按下
                movePoint = e.GetPosition(null); // 记录菜单点击位置
                // Capturing the mouse keeps move events coming even when a quick drag leaves the
                // control's bounds.
                this.CaptureMouse();
                this.Cursor = Cursors.Hand;
                IsMove = true;
            };

            this.MouseMove += (sender, e) =>
            {
                if (IsMove)
                {
                    this.Opacity = 0.7;
                    // Offsets are measured from the last recorded point; from (100, 50) to (110,
                    // 45) the pop-up moves 10 right and 5 up, and the point is then reset to (110,
                    // 45) so the next move adds only its own change.
                    double deltaY = e.GetPosition(null).Y - movePoint.Y;
                    double deltaX = e.GetPosition(null).X - movePoint.X;

                    // Canvas.Top and Canvas.Left must already hold numbers here, since both
                    // default to NaN.
                    double newMenuTop = deltaY + (double)this.GetValue(Canvas.TopProperty); //计算菜单移动后的坐标
                    double newMenuLeft = deltaX + (double)this.GetValue(Canvas.LeftProperty);

                    this.SetValue(Canvas.TopProperty, newMenuTop);
                    this.SetValue(Canvas.LeftProperty, newMenuLeft);

                    movePoint = e.GetPosition(null); // 记录菜单点击位置
                }
            };

            this.MouseLeftButtonUp += (sender, e) =>
            {
                FrameworkElement f = sender as FrameworkElement;

                IsMove = false;
                this.ReleaseMouseCapture();
                this.Cursor = null;
                this.Opacity = 1;
                // Clears the drag origin so the next press starts afresh.
                movePoint.X = movePoint.Y = 0;
            };
           
        }


        public void Show()
        {
            viewmodel.Show();
        }

        public bool Cancel()
        {
            // The hosted view added in the constructor is the first child of layoutView.
            var view=layoutView.Children[0];

            if (view is UserControl)
            {
                UserControl ele = view as UserControl;
                var selectorBase=ele.DataContext as SelectorBaseViewModel;//更换支付方式的时，防止支付窗口未关闭时，用户直接点击关闭按钮
                if (selectorBase != null && selectorBase.Handling)
                {
                    Message.TipMessageManager.ShowMessage(selectorBase.HandleString);
                    return false;
                }

            }

            layoutView.Children.Clear();
            viewmodel.Close();
            if (callback != null)
            {
                // The caller is told the pop-up closed through cancel, with the value false.
                callback(false);
            }
            return true;
        }

        /// <summary>
        /// Returns the hosted view passed to the constructor rather than this control's own XAML
        /// content.
        /// </summary>
        public System.Windows.UIElement Content
        {
            get { return content; }
        }
    }
}
