/*
 * Code-behind for a number-entry popup that creates a CalcAppViewModel from the number type and
 * callback, binds it as DataContext and gives it the txtNumber box. On load the box gets keyboard
 * focus. After each key release, text that the view model rejects as a number triggers its
 * BackArgCommand.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Controls.ViewModel;

namespace Welrera.Retail.Common.Controls
{
    public partial class CalcApp : UserControl
    {
        CalcAppViewModel model = null;

        public CalcApp(string numberType, Action<object> callback)
        {
            InitializeComponent();
            model = new CalcAppViewModel(numberType, callback);
            this.DataContext = model;
            // The view model gets the TextBox itself as well as the binding, so it can act on the
            // box directly.
            model.txtNumber = txtNumber;
        }

        private void CalcApp_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Input.Keyboard.Focus(txtNumber);
        }

        private void txtNumber_KeyUp(object sender, KeyEventArgs e)
        {
            var model = this.DataContext as CalcAppViewModel;
            var number = txtNumber.Text;
            if (!model.IsNumberString(number))
            {
                model.BackArgCommand.Execute(null);
            }
        }
    }
}
