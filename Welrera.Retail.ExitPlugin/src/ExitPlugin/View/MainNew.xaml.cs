/*
 * Code-behind for the hand-over screen. It creates its own WorkShiftsViewModel, gives it this
 * view's orders grid and makes it the data context, so the F5 handler and the bindings share one
 * model. It also subscribes to the ClearPlugins message, which restyles and focuses the exit
 * button after a short delay. The three tab buttons swap between the SelectedBtn and UnselectedBtn
 * styles, so the clicked one is the only one marked selected.
 */
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.ExitPlugin.ViewModel;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Input;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Welrera.Retail.Common.CommonEnums;
using System.Windows.Threading;

namespace Welrera.Retail.ExitPlugin.View
{
    /// <summary>
    /// 交接班界面
    /// </summary>
    public partial class MainNew : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainNew()
        {
            InitializeComponent();
            WorkShiftsViewModel vm = new WorkShiftsViewModel();
            // The view model holds a reference to this view's grid control itself, not only the
            // data bound to it.
            vm.WorksGrid = this.ordersGrid;
            this.DataContext = vm;
   
            // Both calls use the same recipient and token, so the earlier ClearPlugins handler is
            // dropped first. Creating the view again then leaves one registered handler instead of
            // adding another.
            Messenger.Default.Unregister<string>("", MessengerEnum.ClearPlugins);
            Messenger.Default.Register<string>("", MessengerEnum.ClearPlugins, (arg) =>
               {
                   // The 300 ms wait runs on whatever thread sent the message, before any work is
                   // marshalled to the UI thread.
                   Thread.Sleep(300);
                   // CheckBeginInvokeOnUI runs the block at once when already on the UI thread;
                   // otherwise it queues the block to the dispatcher.
                   DispatcherHelper.CheckBeginInvokeOnUI(() =>
                   {
                       // SetResourceReference resolves the style dynamically from resources, so a
                       // later change to SysInfoButtonStyle still applies.
                       btnExit.SetResourceReference(FrameworkElement.StyleProperty, "SysInfoButtonStyle");
                       // Focusable must be true before Focus, because Focus does nothing on an
                       // element that cannot take focus.
                       btnExit.Focusable = true;
                       btnExit.Focus();
                   });
               });
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T. A
        /// direct child is checked before its own subtree, and default(T) is returned when nothing
        /// matches.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // Recursion into the child gives depth-first order: a match deep under child 0
                    // wins over a direct child 1 of type T.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        } 
        private void Main_OnKeyDown(object sender, KeyEventArgs e)
        {
            // 交班的小键盘F5应该是点击交班，而不是退出  

            if (e.Key == Key.F5)
            {
                WorkShiftsViewModel vm = this.DataContext as WorkShiftsViewModel;
                if (vm == null)
                    return;
                if (!vm.Enable)
                    return;
                vm.EndWorkShift();
            }

        }

        private void MoneyBtn_Click(object sender, RoutedEventArgs e)
        {
            // Each tab handler sets all three buttons, so the clicked one gets SelectedBtn and the
            // other two UnselectedBtn whatever the previous state was.
            MoneyBtn.SetResourceReference(FrameworkElement.StyleProperty, "SelectedBtn");
            AccountBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
            MembertBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
        }

        private void MembertBtn_Click(object sender, RoutedEventArgs e)
        {
            MoneyBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
            AccountBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
            MembertBtn.SetResourceReference(FrameworkElement.StyleProperty, "SelectedBtn");
        }

        private void AccountBtn_Click(object sender, RoutedEventArgs e)
        {
            MoneyBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
            AccountBtn.SetResourceReference(FrameworkElement.StyleProperty, "SelectedBtn");
            MembertBtn.SetResourceReference(FrameworkElement.StyleProperty, "UnselectedBtn");
        }
    }
}
