/*
 * Loads the control's XAML layout, then sets a newly created SteelYardViewModel as its data
 * context, so each control instance gets its own view model.
 */
using System.Windows.Controls;
using Welrera.Retail.SysPlugin.ViewModel;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// SteelYard.xaml 的交互逻辑
    /// </summary>
    public partial class SteelYard : UserControl
    {
        public SteelYard()
        {
            InitializeComponent();
            var model = new SteelYardViewModel();
            this.DataContext = model;
        }
    }
}
