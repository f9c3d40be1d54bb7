/*
 * Wraps a caller-supplied view in a draggable message window on a canvas. The full constructor
 * builds the view model with the canvas and callback, and may play an entry storyboard chosen by
 * company configuration. It then inserts the view, stretched, into layoutView and wires mouse
 * handlers that drag the control by changing its Canvas.Top and Canvas.Left. Show and Cancel
 * forward to the view model, and Cancel refuses to close while the hosted view's selector model
 * reports it is still handling.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// CustomerSysInfoNew.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerSysInfoNew : UserControl, IMessageWindow
    {
        private CustomerSysInfoViewModel viewmodel;
        private Action<bool> callback;
        private UIElement content;
        public Canvas parentCanvas;
        protected Point movePoint = new Point();
        /// <summary>
        /// Wrappers over this control's attached Canvas.Top and Canvas.Left values, the same ones
        /// the drag handlers change.
        /// </summary>
        public double Canvas_Top { get { return (double)GetValue(Canvas.TopProperty); } set { SetValue(Canvas.TopProperty, value); } }

        public double Canvas_Left { get { return (double)GetValue(Canvas.LeftProperty); } set { SetValue(Canvas.LeftProperty, value); } }

        private Type parentUI;

        public Type ParentUI
        {
            get { return parentUI; }
            set { parentUI = value; }
        }

        #region IMessageWindow 成员

        /// <summary>
        /// True between left-button down and up; the move handler drags only while it is set.
        /// </summary>
        protected bool IsMove = false;

        //生成信息窗口
        public CustomerSysInfoNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Maps an animation enum value to the resource key of its storyboard; values other than
        /// the four listed yield an empty key.
        /// </summary>
        private string GetAnimationStrByKey(CommonEnums.WindowShowStoryEnum en)
        {
            switch (en)
            {
                case CommonEnums.WindowShowStoryEnum.DownUp:
                    return "DownUp";
                case CommonEnums.WindowShowStoryEnum.MinToMax:
                    return "MinToMax";
                case CommonEnums.WindowShowStoryEnum.UpDown:
                    return "UpDown";
                case CommonEnums.WindowShowStoryEnum.XReverse:
                    return "XReverse";
                default:
                    return string.Empty;
            }
        }

        private void ShowStory()
        {
            // The configured value is used only when it is one of the enum's described integer
            // values; for example, a stored "2" is cast to that enum member and its mapped
            // storyboard is started on this control.
            IDictionary<int, string> values = EnumHelper.GetEnumDescription(typeof(CommonEnums.WindowShowStoryEnum));
            var animation = SysConfigManager.GetSysConfigByName("animationconfig", CurrentAuthHelper.CurrentUser.CompanyID);
            if (animation != null)
            {
                var indexStr = Convert.ToInt32(animation.ConfigValue);
                if (values.ContainsKey(indexStr))
                {
                    var key = this.FindResource(GetAnimationStrByKey((CommonEnums.WindowShowStoryEnum)indexStr));
                    if (key != null)
                    {
                        // Failures while casting or starting the storyboard are logged, so the
                        // window still opens without animation.
                        try
                        {
                            Storyboard storyboard = (Storyboard)key;
                            storyboard.Begin(this);
                        }
                        catch (Exception ex)
                        {
                            Loger.WriteErrorLog("执行动画失败", ex);
                        }
                    }
                }
            }
        }



        //生成信息窗口
        public CustomerSysInfoNew(string title, Canvas canvas, UIElement view, Type parentUI, Action<bool> callback)
        {
            viewmodel = new CustomerSysInfoViewModel(canvas, this, callback);
            Resources.Add("model", viewmodel);
            InitializeComponent();
            this.DataContext = viewmodel;
            // Runs after InitializeComponent because the storyboards are looked up among this
            // control's resources.
            ShowStory();



            this.parentUI = parentUI;

            msg.Text = title;
            // Only this exact title turns the text red.
            if (title.Equals("退货结算"))
            {
                msg.Foreground = new SolidColorBrush(Colors.Red);
            }
            this.content = view;
            this.callback = callback;
            view.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
            view.SetValue(VerticalAlignmentProperty, VerticalAlignment.Stretch);
            layoutView.Children.Add(view);
            parentCanvas = canvas;

            // Capturing the mouse keeps move and up events arriving here even if the pointer
            // leaves the control during a fast drag.
            this.MouseLeftButtonDown += (sender, e) =>
            {
                movePoint = e.GetPosition(null);
                CaptureMouse();
                Cursor = Cursors.Hand;
                IsMove = true;
            };

            this.MouseMove += (sender, e) =>
            {
                if (IsMove)
                {
                    this.Opacity = 0.7;
                    double dis = e.GetPosition(null).Y - movePoint.Y;
                    double disLeft = e.GetPosition(null).X - movePoint.X;

                    // Each move adds only the change since the previous event. Pressing at (100,
                    // 50) and moving to (110, 45) shifts the control 10 right and 5 up, and
                    // movePoint then becomes (110, 45).
                    double new_top = dis + (double)GetValue(Canvas.TopProperty);
                    double new_left = disLeft + (double)GetValue(Canvas.LeftProperty);

                    this.SetValue(Canvas.TopProperty, new_top);
                    this.SetValue(Canvas.LeftProperty, new_left);
                    movePoint = e.GetPosition(null);
                }
            };
            this.MouseLeftButtonUp += (sender, e) =>
            {
                IsMove = false;
                ReleaseMouseCapture();
                Cursor = null;
                this.Opacity = 1.0;
                // Cleared so the finished drag leaves no stale point; the next button-down records
                // a fresh one.
                movePoint.X = movePoint.Y = 0.0;
            };

        }

        public void Show()
        {
            viewmodel.Show();
        }

        public bool Cancel()
        {
            // Only the first child is checked, which the constructor filled with the hosted view.
            var view = layoutView.Children[0];
            var controlMsg = view as UserControl;
            var msm = controlMsg != null ? controlMsg.DataContext as SelectorBaseViewModel : null;
            // While the hosted selector is still handling, its message is shown and false tells
            // the caller the window stays open.
            if (msm != null && msm.Handling)
            {
                TipMessageManager.ShowMessage(msm.HandleString);
                return false;
            }
            else
            {
                // The hosted view is removed before the view model closes the window.
                layoutView.Children.Clear();
                viewmodel.Close();
                return true;
            }
        }

        #endregion

        #region IMessageWindow 成员


        public UIElement Content
        {
            get { return content; }
        }

        #endregion
    }
}
