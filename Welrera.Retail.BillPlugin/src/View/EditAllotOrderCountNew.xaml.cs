/*
 * Editor for an allot order count. It builds an EditAllotOrderCountViewModel from the transfer
 * line, the change type and a string callback, and on key up it undoes input in txtDisOrPre that
 * is not a number string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.ViewModel;
using CentralApiSdk.Domain;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// EditAllotOrderCountNew.xaml 的交互逻辑
    /// </summary>
    public partial class EditAllotOrderCountNew : UserControl
    {
        EditAllotOrderCountViewModel model = null;

        public EditAllotOrderCountNew(DlyTransEntity entity, string changeType, Action<string> callBack)
        {
            model = new EditAllotOrderCountViewModel(entity, changeType, callBack);
            InitializeComponent();
            
            // Assigned after InitializeComponent, which is what sets the named txtDisOrPre field.
            model.textDisOrPre = this.txtDisOrPre;
            this.DataContext = model;
        }
        
        private void txtDisOrPre_KeyUp(object sender, KeyEventArgs e)
        {
            EditAllotOrderCountViewModel thisDataContext = this.DataContext as EditAllotOrderCountViewModel;
            string result = txtDisOrPre.Text;
            // After each key release, text that fails IsNumberString triggers BackArgCommand once.
            if (!thisDataContext.IsNumberString(result))
            {
                thisDataContext.BackArgCommand.Execute(null);
            }
        }
        private void EditAllotOrderCount_Loaded(object sender, RoutedEventArgs e)
        {
            appBtnConfirm.Focus();
            // Focus ends in the text box with its text selected, so the first keystroke replaces
            // the old value.
            txtDisOrPre.Focus();
            txtDisOrPre.SelectAll();
        }
    }
}
