/*
 * Shows a member-number entry box whose logic is in InputVipNoViewModel, built with a callback
 * that receives a CustomerEntity. The view itself only sets the initial focus.
 */
namespace Welrera.Retail.BillPlugin.View {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Welrera.Retail.Common;
    using Welrera.Retail.BillPlugin.ViewModel;
    using Welrera.Retail.Entity;

    /// <summary>
    /// InputVipNo.xaml 的交互逻辑
    /// </summary>
    public partial class InputVipNo : UserControl {
        public InputVipNo(Action<CustomerEntity> editModel) {
            InitializeComponent();
            this.DataContext = new InputVipNoViewModel(editModel);
        }

        private void InputVipNo_OnLoaded(object sender, RoutedEventArgs e) {
            // The entry box here is also named txtSnno. Loaded focuses it so that typing lands
            // there at once.
            this.txtSnno.Focus();
        }
    }
}
