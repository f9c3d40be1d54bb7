/*
 * Loads the control's XAML content, then gives it a new DataFixViewModel as its data context so
 * its bindings resolve against that instance.
 */
using System.Windows.Controls;

namespace Welrera.Retail.SysPlugin.View
{
    /// <summary>
    /// DataFixView.xaml 的交互逻辑
    /// </summary>
    public partial class DataFixView : UserControl
    {
        public DataFixView()
        {
            InitializeComponent();
            this.DataContext = new ViewModel.DataFixViewModel();
        }
    }
}
