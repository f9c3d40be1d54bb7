/*
 * Shows a serial-number entry box for one product. The product entity, and a callback that
 * receives the edited entity, go to InputSnnoViewModel, which becomes the data context.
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
    /// InputSnno.xaml 的交互逻辑
    /// </summary>
    public partial class InputSnno : UserControl {
        public InputSnno(PtypeShowEntity ptypeModel, Action<PtypeShowEntity> editModel) {
            InitializeComponent();
            this.DataContext = new InputSnnoViewModel(ptypeModel, editModel);
        }

        private void InputSnno_OnLoaded(object sender, RoutedEventArgs e) {
            // Focusing the box on Loaded lets input go straight into it as soon as the control
            // appears.
            this.txtSnno.Focus();
        }
    }
}
