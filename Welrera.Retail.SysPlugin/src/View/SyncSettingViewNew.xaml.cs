/*
 * Code-behind for the sync settings view that loads its XAML and binds it to a newly created
 * SyncSettingViewModel.
 */
using System.Windows.Controls;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// SyncSettingViewNew.xaml 的交互逻辑
    /// </summary>
    public partial class SyncSettingViewNew : UserControl
    {
        public SyncSettingViewNew()
        {
            InitializeComponent();
          this.DataContext=new ViewModel.SyncSettingViewModel();
        }

     
    }
}
