/*
 * Code-behind for the store view that loads its XAML and binds it to a newly created
 * StoreViewModel.
 */
using System.Windows.Controls;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// StoreView.xaml 的交互逻辑
    /// </summary>
    public partial class StoreView : UserControl
    {
        public StoreView()
        {
            InitializeComponent();
            this.DataContext = new ViewModel.StoreViewModel();
        }
    }
}
