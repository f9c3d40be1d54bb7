/*
 * Code-behind for the settings screen. It binds a SysViewModel, refreshes it whenever a tab item
 * loads, and lets the Up and Down keys scroll the keyboard settings list.
 */
using System.Runtime.Remoting.Contexts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// Main.xaml 的交互逻辑
    /// </summary>
    public partial class Main : UserControl
    {
        ViewModel.SysViewModel dataContext;

        public Main()
        {
            InitializeComponent();
            dataContext = new ViewModel.SysViewModel();
            this.DataContext = dataContext;
        }

        private void TabItem_OnLoaded(object sender, RoutedEventArgs e)
        {
            ((TabItem) sender).Focus();
            dataContext.RefreshShow();
        }

        /// <summary>
        /// Finds the KeyboardView in keyGrid and then its KeyScrollViewer. "up" scrolls to offset
        /// 0, and any other value scrolls to an offset equal to the viewer's ActualHeight. Focus
        /// then returns to the keyName tab, and any element not found is skipped.
        /// </summary>
        private void SetScrollView(string type)
        {
            var keyView = this.keyGrid.FindName("KeyboardView") as UserControl;
            if (keyView != null)
            {

                var scroll = keyView.FindName("KeyScrollViewer") as ScrollViewer;
                if (scroll != null)
                {
                    scroll.ScrollToVerticalOffset(type == "up" ? 0 : scroll.ActualHeight);
                }
            }

            TabItem tab = mainGrid.FindName("keyName") as TabItem;
            if (tab != null)
            {
                tab.Focus();
            }


        }

        /// <summary>
        /// Acts on key release; keys other than Up and Down are ignored.
        /// </summary>
        private void Main_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key ==Key.Up)
            {
                SetScrollView("up");
            }
            else if (e.Key == Key.Down)
            {
                SetScrollView("");
            }
        }
      
    }
}
