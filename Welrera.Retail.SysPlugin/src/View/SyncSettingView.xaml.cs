/*
 * Loads the control's XAML layout, then gives it a newly created SyncSettingViewModel as its data
 * context, so each control instance gets its own.
 */
using System.Windows.Controls;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// SyncSettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SyncSettingView : UserControl
    {
        public SyncSettingView()
        {
            InitializeComponent();
            this.DataContext = new SyncSettingViewModel();
        }
    }
}
