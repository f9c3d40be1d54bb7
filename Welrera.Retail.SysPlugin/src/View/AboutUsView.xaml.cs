/*
 * Code-behind for the about view that loads its XAML and binds it to a newly created
 * AboutUsViewModel.
 */
using System.Windows.Controls;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// AboutUsView.xaml 的交互逻辑
    /// </summary>
    public partial class AboutUsView : UserControl
    {
        public AboutUsView()
        {
            InitializeComponent();
            this.DataContext = new ViewModel.AboutUsViewModel();
        }
    }
}
