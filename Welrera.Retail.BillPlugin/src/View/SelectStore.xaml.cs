/*
 * Store picker window whose view model is built from a filter string and a callback that receives
 * the chosen StoreEntity. The KeyUp handler drives keyboard use: Up and Down move SelectStoreItem
 * through StoresList without wrapping. Other keys are forwarded to the view model's AddStore as
 * "Control" plus the key name.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Controls;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// 门店列表选择
    /// </summary>
    public partial class SelectStore : BaseSelectorWindow
    {

        SelectStoreViewModel model = null;
        /// <summary>
        /// 门店列表选择
        /// </summary>
        /// <param name="filter"> 类型 true线上门店 false线下门店</param>
        public SelectStore(string filter, Action<StoreEntity> callBack)
        {
            // The field is filled before InitializeComponent runs, and DataContext is assigned
            // only once the XAML is loaded.
            model = new SelectStoreViewModel(filter, callBack);
            InitializeComponent();
            this.DataContext = model;
        }

        private void SelectStore_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up)
            {
                // A false result from SetFocus ends the handler without moving the selection, and
                // a missing or empty list does the same.
                if (!SetFocus(sender)) return;
                var vm = this.DataContext as SelectStoreViewModel;
                if (vm == null || vm.StoresList == null || vm.StoresList.Count == 0) return;
                int totalNumber = vm.StoresList.Count;
                // With no selection, or one whose ID is empty, Up starts from the bottom: with 5
                // stores it selects index 4.
                if (vm.SelectStoreItem == null || string.IsNullOrEmpty(vm.SelectStoreItem.ID))
                {
                    vm.SelectStoreItem = vm.StoresList[totalNumber - 1];
                }
                else
                {
                    int index = vm.StoresList.IndexOf(vm.SelectStoreItem);
                    if (index == 0)
                    {
                        return;
                    }
                    // At index 0 the selection stays put rather than wrapping, and a selection not
                    // found in the list (index -1) jumps to the last store.
                    vm.SelectStoreItem = vm.StoresList[index < 0 ? totalNumber - 1 : index - 1];
                }

            }
            else if (e.Key == Key.Down)
            {
                if (!SetFocus(sender)) return;
                var vm = this.DataContext as SelectStoreViewModel;
                if (vm == null || vm.StoresList == null || vm.StoresList.Count == 0) return;
                int totalNumber = vm.StoresList.Count;
                // With no usable selection Down starts at index 0, and at the last index it stops
                // instead of wrapping.
                if (vm.SelectStoreItem == null || string.IsNullOrEmpty(vm.SelectStoreItem.ID))
                {
                    vm.SelectStoreItem = vm.StoresList[0];
                }
                else
                {
                    int index = vm.StoresList.IndexOf(vm.SelectStoreItem);
                    if (index == totalNumber - 1)
                    {
                        return;
                    }
                    vm.SelectStoreItem = vm.StoresList[index + 1];
                }
            }
            else if (!string.IsNullOrWhiteSpace(e.Key.ToString()))
            {
                // Digit keys typed into the search box are left to the box so they edit the search
                // text instead of reaching AddStore.
                if (SearchTextBox.IsFocused &&
                    ((e.Key <= Key.D9 && e.Key >= Key.D0) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9)))
                {
                    return;
                }

                var vm = this.DataContext as SelectStoreViewModel;
                if (vm == null) return;
                vm.AddStore("Control" + e.Key.ToString());
            }
            
        }
        
    }
}
