/*
 * Dialog that lists SnnoErrorInfoEntity rows and lets the user confirm or close through
 * SnnoErrorInfoViewModel, which also receives the strict flag and the callback. The flag is kept
 * in a field so the Loaded handler can choose the first focused button: Cancel when strict, OK
 * otherwise. The key handlers map F1 to OkCommand and F2 to CloseCommand, move the selection with
 * Up and Down, and redirect Tab from the Cancel button into the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity;

using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// SnnoErrorInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SnnoErrorInfo : BaseSelectorWindow
    {
        bool isSnStrict = false;
        public SnnoErrorInfo(IList<SnnoErrorInfoEntity> showEntitys, bool isSnStrictEnable,Action<IList<SnnoErrorInfoEntity>> callback)
        {
            InitializeComponent();
            isSnStrict = isSnStrictEnable;
            this.DataContext = new SnnoErrorInfoViewModel(showEntitys, isSnStrictEnable, callback);
            
        }

        private void SnnoErrorInfo_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (isSnStrict)
            {
                btnCancel.Focus();
            }
            else
            {
                btnOk.Focus();
            }
        }

        private void SnnoErrorInfo_OnKeyDown(object sender, KeyEventArgs e)
        {
            // Space returns before any other check and leaves Handled untouched, so the key keeps
            // its default behaviour.
            if(e.Key == Key.Space)
            {
                return;
            }
            SnnoErrorInfoViewModel model = this.DataContext as SnnoErrorInfoViewModel;
            if (model == null) return;
            if (e.Key == Key.Tab )
            {
                // Tab from the Cancel button moves focus to the grid and marks the key handled so
                // the default Tab traversal does not also run.
                if (btnCancel.IsFocused)
                {
                    dataGrid.Focus();
                    e.Handled = true;
                }
            }
        }

        private void SnnoErrorInfo_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                SnnoErrorInfoViewModel model = this.DataContext as SnnoErrorInfoViewModel;
                if (model == null) return;
                // F1 does nothing while the view model's IsStricSn is Collapsed, whereas F2 closes
                // in every case.
                if (model.IsStricSn == Visibility.Collapsed)
                    return;
                model.OkCommand.Execute(null);
            }
            else if (e.Key == Key.F2)
            {
                SnnoErrorInfoViewModel model = this.DataContext as SnnoErrorInfoViewModel;
                if (model == null) return;
                model.CloseCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                // Up and Down follow one rule set: with no selection they start at the last or
                // first row, they stop at either end without wrapping, and a selection missing
                // from the list (index -1) makes Up jump to the last row.
                if (!SetFocus(sender)) return;
                var vm = this.DataContext as SnnoErrorInfoViewModel;
                if (vm == null || vm.SnnoErrorInfoEntitys == null || vm.SnnoErrorInfoEntitys.Count == 0) return;
                int totalNumber = vm.SnnoErrorInfoEntitys.Count;
                if (vm.SelectItem == null)
                {
                    vm.SelectItem = vm.SnnoErrorInfoEntitys[totalNumber - 1];
                }
                else
                {
                    int index = vm.SnnoErrorInfoEntitys.IndexOf(vm.SelectItem);
                    if (index == 0)
                    {
                        return;
                    }
                    vm.SelectItem = vm.SnnoErrorInfoEntitys[index < 0 ? totalNumber - 1 : index - 1];
                }

            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender)) return;
                var vm = this.DataContext as SnnoErrorInfoViewModel;
                if (vm == null || vm.SnnoErrorInfoEntitys == null || vm.SnnoErrorInfoEntitys.Count == 0) return;
                int totalNumber = vm.SnnoErrorInfoEntitys.Count;
                if (vm.SelectItem == null)
                {
                    vm.SelectItem = vm.SnnoErrorInfoEntitys[0];
                }
                else
                {
                    int index = vm.SnnoErrorInfoEntitys.IndexOf(vm.SelectItem);
                    // Example: with 3 rows and index 2 selected, Down returns unchanged; with
                    // index 1 selected it moves to index 2.
                    if (index == totalNumber - 1)
                    {
                        return;
                    }
                    vm.SelectItem = vm.SnnoErrorInfoEntitys[index + 1];
                }
            }
        }
    }
}
