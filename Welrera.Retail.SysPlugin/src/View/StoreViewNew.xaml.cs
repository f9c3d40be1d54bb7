/*
 * Loads the control's XAML layout and binds it to a fresh StoreViewModel, one instance per
 * control, set as its data context.
 */
using System.Windows.Controls;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// StoreView.xaml 的交互逻辑
    /// </summary>
    public partial class StoreViewNew : UserControl
    {
        public StoreViewNew()
        {
            InitializeComponent();
            this.DataContext = new StoreViewModel();
        }
    }
}
