/*
 * Window backed by a StoreViewModel, where a store selection change runs the view model's
 * SelectCommand with no parameter.
 */
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Client.ViewModel;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 绑定本机的门店和收银台
    /// </summary>
    public partial class StoreWindowNew : Window
    {
        public StoreWindowNew()
        {
            InitializeComponent();
            // The selection handler casts DataContext back to StoreViewModel, so DataContext must
            // stay of that type.
            DataContext = new StoreViewModel();
        }

        /// <summary>
        /// 换门店后重新加载该门店的收银台
        /// </summary>
        private void Store_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((StoreViewModel)DataContext).SelectCommand.Execute(null);
        }
    }
}
