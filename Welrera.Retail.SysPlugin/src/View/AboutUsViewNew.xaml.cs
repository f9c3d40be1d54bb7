/*
 * Code-behind for the about page, which only loads its XAML and binds it to a new
 * AboutUsViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.SysPlugin.ViewModel;


namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// AboutUsView.xaml 的交互逻辑
    /// </summary>
	public partial class AboutUsViewNew : UserControl
    {
        public AboutUsViewNew()
        {
            this.InitializeComponent();

            this.DataContext = new AboutUsViewModel();
        }
    }
}
