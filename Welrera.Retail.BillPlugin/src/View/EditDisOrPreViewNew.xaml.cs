/*
 * Editor for a discount or price. It passes the shown text, the voucher type, the enabled flag,
 * the current value and a string callback to EditDisOrPreViewModel, and on key up it strips
 * non-numeric input from txtDisOrPre.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// EditDisOrPreViewNew.xaml 的交互逻辑
    /// </summary>
    public partial class EditDisOrPreViewNew : UserControl
    {
        EditDisOrPreViewModel model = null;

        public EditDisOrPreViewNew(string txtshow,VchTypes orderType,string txtDicOrPre,bool isEnable ,Action<string> callback)
        {
            InitializeComponent();
            model = new EditDisOrPreViewModel(txtshow, orderType, isEnable, txtDicOrPre, callback);
            // Set after InitializeComponent, which creates the named txtDisOrPre field the view
            // model receives.
            model.textDisOrPre = this.txtDisOrPre;
            this.DataContext = model;
        }

        private void txtNumber_KeyUp(object sender, KeyEventArgs e)
        {
            EditDisOrPreViewModel thisDataContext = this.DataContext as EditDisOrPreViewModel;
            // BackArgCommand is repeated while the text is non-blank and fails IsNumberString. The
            // loop ends only once the text becomes numeric or blank.
            while (!thisDataContext.IsNumberString(txtDisOrPre.Text) && !string.IsNullOrWhiteSpace(txtDisOrPre.Text))
            {
                thisDataContext.BackArgCommand.Execute(null);
            }
        }

        private void EditDisOrPreViewNew_Loaded(object sender, RoutedEventArgs e)
        {
            appBtnConfirm.Focus();
            txtDisOrPre.Focus();
            // Focus finishes in the text box with all of its text selected, so typing overwrites
            // it.
            txtDisOrPre.SelectAll();
        }
    }
}
