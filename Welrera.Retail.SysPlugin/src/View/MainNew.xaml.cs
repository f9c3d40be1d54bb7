/*
 * Code-behind for the settings shell. One SysViewModel serves as DataContext and is refreshed
 * whenever a tab item loads. SetScrollView scrolls the embedded keyboard page by looking its
 * controls up by name.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Common.Message;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    public partial class MainNew : UserControl
    {
        #region MVVM

        readonly SysViewModel dataContext;
        #endregion
        public MainNew()
        {
            this.InitializeComponent();
            dataContext = new SysViewModel();
            this.DataContext = dataContext;

        }

        private void TabItem_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (sender as TabItem).Focus();
            dataContext.RefreshShow();
        }
        void SetScrollView(string type)
        {
            var ctrl = this.keyGrid.FindName("KeyboardView") as UserControl;
            if (ctrl != null)
            {
                var scrollView = ctrl.FindName("KeyScrollViewer") as ScrollViewer;
                if (scrollView != null)
                {
                    // "up" scrolls to the top. Any other value uses ActualHeight as the offset,
                    // moving down by the viewer's own height. Named elements that cannot be found
                    // are skipped.
                    scrollView.ScrollToVerticalOffset(type == "up" ? 0 : scrollView.ActualHeight);
                }
            }

            var tab = this.mainGrid.FindName("keyName") as TabItem;
            if (tab != null)
            {
                tab.Focus();
            }
        }
        private void Main_OnKeyUp(object sender, KeyEventArgs e)
        {
        }
    }
}
