/*
 * Handles keys for the combo detail window, a BaseSelectorWindow. Its ComboDetailViewModel is
 * built from the combo entity, the voucher type and the callback, and it serves as both the
 * "model" resource and the DataContext. On key down, Ctrl+B goes to AlterCount, Ctrl+O goes to
 * AlterSnno, and Tab on the cancel button wraps back to the grid. On key up, Return runs
 * OkCommand, and Up and Down step SelectItem through PTypeComboDetailShowEntitys without wrapping
 * past either end.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// ComboDetail.xaml 的交互逻辑
    /// </summary>
    public partial class ComboDetail : BaseSelectorWindow
    {
        /// <summary>
        /// Created once in the constructor. The same instance is placed in Resources and in
        /// DataContext and is given the txtBox control.
        /// </summary>
        private ComboDetailViewModel viewModel;

        /// <summary>
        /// 套餐明细
        /// </summary>
        /// <param name="showEntity"></param>
        /// <param name="orderType"></param>
        /// <param name="callback"></param>
        public ComboDetail(ComboShowEntity showEntity, VchTypes orderType, Action<ComboShowEntity> callback)
        {
            // The view model is registered under the key "model" before InitializeComponent, so
            // markup that looks the key up while loading can find it.
            viewModel = new ComboDetailViewModel(showEntity, orderType, callback);
            Resources.Add("model", viewModel);
            InitializeComponent();
            // This assignment must follow InitializeComponent, because that call is what sets the
            // named txtBox field.
            viewModel.txtHideBox = this.txtBox;
            this.DataContext = viewModel;
        }
        private void ComboDetail_OnLoaded(object sender, RoutedEventArgs e)
        {
            ComboDetail.SetFocus(sender);
        }

        /// <summary>
        /// 键盘动作
        /// </summary>
        private void ComboDetail_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Space is left to default handling. Every other key runs the independent checks
            // below.
            if (e.Key == Key.Space)
            {
            }
            else
            {
                ComboDetailViewModel viewModel = DataContext as ComboDetailViewModel;
                if (viewModel == null) return;
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.B)
                {
                    viewModel.AlterCount();
                }

                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.O)
                {
                    viewModel.AlterSnno();
                }

                // Tab on the cancel button moves focus back to the grid. Marking it handled stops
                // the default Tab move from also running.
                if (e.Key == Key.Tab && btnCancel.IsFocused)
                {
                    dataGrid.Focus();
                    e.Handled = true;
                }
            }
        }

        private void ComboDetail_OnKeyUp(object sender, KeyEventArgs e)
        {
            // Confirming happens on key up, through the view model's OkCommand.
            if (e.Key == Key.Return)
            {
                ComboDetailViewModel viewModel = DataContext as ComboDetailViewModel;
                if (viewModel == null) return;
                viewModel.OkCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                // Movement happens only when SetFocus(sender) returns true and the list has items.
                if (!ComboDetail.SetFocus(sender)) return;
                ComboDetailViewModel viewModel_Up = DataContext as ComboDetailViewModel;
                if (viewModel_Up == null || viewModel_Up.PTypeComboDetailShowEntitys == null || viewModel_Up.PTypeComboDetailShowEntitys.Count == 0) return;
                int count_Up = viewModel_Up.PTypeComboDetailShowEntitys.Count;
                // With no selection, or one whose Id is empty, Up starts from the last item.
                if (viewModel_Up.SelectItem == null || string.IsNullOrEmpty(viewModel_Up.SelectItem.Id))
                {
                    viewModel_Up.SelectItem = viewModel_Up.PTypeComboDetailShowEntitys[count_Up - 1];
                }
                else
                {
                    int index_Up = viewModel_Up.PTypeComboDetailShowEntitys.IndexOf(viewModel_Up.SelectItem);
                    // At index 0 the selection stays. Otherwise it moves back one, so index 2 of 3
                    // becomes 1.
                    if (index_Up == 0)
                    {
                        return;
                    }
                    else
                    {
                        viewModel_Up.SelectItem = viewModel_Up.PTypeComboDetailShowEntitys[index_Up - 1];
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!ComboDetail.SetFocus(sender)) return;
                ComboDetailViewModel viewModel_Down = DataContext as ComboDetailViewModel;
                if (viewModel_Down == null || viewModel_Down.PTypeComboDetailShowEntitys == null || viewModel_Down.PTypeComboDetailShowEntitys.Count == 0) return;
                //总数量
                int count_Down = viewModel_Down.PTypeComboDetailShowEntitys.Count;
                // With no selection, or one whose Id is empty, Down starts from the first item.
                if (viewModel_Down.SelectItem == null || string.IsNullOrEmpty(viewModel_Down.SelectItem.Id))
                {
                    viewModel_Down.SelectItem = viewModel_Down.PTypeComboDetailShowEntitys[0];
                }
                else
                {
                    int index_Down = viewModel_Down.PTypeComboDetailShowEntitys.IndexOf(viewModel_Down.SelectItem);
                    // At the last index the selection stays. Otherwise it moves forward one, so
                    // index 0 of 3 becomes 1.
                    if (index_Down == count_Down - 1)
                    {
                        return;
                    }
                    else
                    {
                        viewModel_Down.SelectItem = viewModel_Down.PTypeComboDetailShowEntitys[index_Down + 1];
                    }
                }
            }
        }
    }
}
