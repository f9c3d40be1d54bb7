/*
 * Code-behind for the quantity and price edit popup. Each constructor builds a
 * ModifyQuantityViewModel for one product line, gives it the input box and binds it. Keystrokes
 * that leave non-numeric text trigger the view model's back command, and on load the input box
 * takes focus with its text selected.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// Interaction logic for ModifyQuantityNew.xaml
    /// </summary>
    public partial class ModifyQuantityNew : UserControl
    {
        private ModifyQuantityViewModel viewModel;

        public ModifyQuantityNew(PtypeShowEntity ptypeModel, string type,bool isEnable, bool isBillReturn, Action<PtypeShowEntity> editModel,VchTypes vchType, PromotionShowEntity cbShowEntity=null)
        {
            InitializeComponent();
            // This overload always passes false for allowDeci.
            viewModel = new ModifyQuantityViewModel(ptypeModel, type, editModel, vchType, false);
            viewModel.textDisOrPre = txtDisOrPre;
            DataContext = viewModel;
        }

        public ModifyQuantityNew(PtypeShowEntity ptypeModel, string type, Action<PtypeShowEntity> editModel, VchTypes vchType, bool allowDeci)
        {
            InitializeComponent();
            viewModel = new ModifyQuantityViewModel(ptypeModel, type, editModel, vchType, allowDeci);
            viewModel.textDisOrPre = txtDisOrPre;
            DataContext = viewModel;
        }

        private void txtNumber_KeyUp(object sender, KeyEventArgs e)
        {
            ModifyQuantityViewModel viewModel = DataContext as ModifyQuantityViewModel;
            string str = txtDisOrPre.Text;
            // Checked on key release, after the key has changed the text; what BackArgCommand
            // restores is up to the view model.
            if (!viewModel.IsNumberString(str))
            {
                viewModel.BackArgCommand.Execute(null);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus ends in the input box with its contents selected, so the first keystroke
            // replaces the current value.
            appBtnConfirm.Focus();
            txtDisOrPre.Focus();
            txtDisOrPre.SelectAll();
        }
    }
}
