/*
 * Builds one Storyboard from several DoubleAnimations and runs them together, with an optional
 * callback when the whole board finishes. Each Add method animates one property of the given
 * element (Canvas.Right, Canvas.Top or Opacity) from a start to an end value over a number of
 * seconds and appends it to the shared board. Start should come after the Add calls, since it
 * attaches the callback and begins every child added so far.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Helper
{
    public class AnimationHelper
    {
        /// <summary>
        /// Shared by all Add calls on this instance; the children all start at time zero and run in
        /// parallel.
        /// </summary>
        Storyboard storybord = new Storyboard();

        /// <summary>
        /// 播放动画的时间
        /// </summary>
        /// <param name="element">动画元素</param>
        /// <param name="sencond">动画时间</param>
        /// <param name="from">起点位置</param>
        /// <param name="to">终点位置</param>
        public void AddAnimationCanvasRightTop(FrameworkElement element, double sencond, double from, double to)
        {
            DoubleAnimation animationRight = new DoubleAnimation();
            animationRight.To = to;
            animationRight.From = from;

            animationRight.Duration = new Duration(TimeSpan.FromSeconds(sencond));
            // Canvas.Right moves the element only when its parent is a Canvas.
            Storyboard.SetTargetProperty(animationRight, new PropertyPath(Canvas.RightProperty));
            Storyboard.SetTarget(animationRight, element);
            storybord.Children.Add(animationRight);
        }

        public void AddAnimationCanvasTop(FrameworkElement element, double sencond, double from, double to)
        {
            DoubleAnimation testanimation = new DoubleAnimation();
            testanimation.To = to;
            testanimation.From = from;

            testanimation.Duration = new Duration(TimeSpan.FromSeconds(sencond));
            Storyboard.SetTargetProperty(testanimation, new PropertyPath(Canvas.TopProperty));
            Storyboard.SetTarget(testanimation, element);
            storybord.Children.Add(testanimation);
        }

        /// <summary>
        /// 透明
        /// </summary>
        /// <param name="element"></param>
        /// <param name="sencond"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void AddAnimationOpacity(FrameworkElement element, double sencond, double from, double to)
        {
            DoubleAnimation testanimation = new DoubleAnimation();
            testanimation.To = to;
            testanimation.From = from;

            testanimation.Duration = new Duration(TimeSpan.FromSeconds(sencond));
            Storyboard.SetTargetProperty(testanimation, new PropertyPath(UIElement.OpacityProperty));
            Storyboard.SetTarget(testanimation, element);
            storybord.Children.Add(testanimation);
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        /// <param name="callback"></param>
        public void Start(Action callback)
        {
            // Each Start call adds another Completed handler, so calling Start again on the same
            // instance also runs the earlier callbacks again.
            storybord.Completed += (sender, e) =>
                {
                    if (callback != null)
                        callback();
                };
            storybord.Begin();
        }
    }
}
