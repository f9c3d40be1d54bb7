/*
 * Loads the control's XAML layout, then sets a new SystemConfigModel as its data context, so every
 * binding in the layout reads from that instance.
 */
using System.Windows.Controls;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// SystemConfig.xaml 的交互逻辑
    /// </summary>
    public partial class SystemConfig : UserControl
    {
        public SystemConfig()
        {
            InitializeComponent();
            var model = new SystemConfigModel();
            this.DataContext = model;
        }
    }
}
