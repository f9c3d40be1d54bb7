/*
 * Drives a store picker. The constructor wires the commands and at once searches with the given
 * filter, selecting the first result. Pressing Enter, using a numbered shortcut or closing all end
 * in Select, which passes the chosen store (or null on close) to the callback and then closes the
 * dialog.
 */
using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 门店选择器的ViewModel
    /// </summary>
    public class SelectStoreViewModel : SelectorBaseViewModel
    {
        private Action<StoreEntity> callback;
        private string storeFilter;
        private List<StoreEntity> storesList;
        private StoreEntity selectStoreItem;

        /// <param name="filter">默认查询文本</param>
        /// <param name="callback">选中触发，关闭时传 null</param>
        public SelectStoreViewModel(string filter, Action<StoreEntity> callback)
        {
            this.callback = callback;
            storeFilter = filter;
            SearchStoreCommand = new RelayCommand<object>(args => SearchStore());
            EnterSelectStoreCommand = new RelayCommand<object>(args =>
            {
                // Enter with nothing selected does nothing and leaves the picker open.
                if (SelectStoreItem != null) Select(SelectStoreItem);
            });
            CloseCommand = new RelayCommand<object>(args => Select(null));
            SearchStore();
        }

        public RelayCommand<object> SearchStoreCommand { get; private set; }
        public RelayCommand<object> EnterSelectStoreCommand { get; private set; }

        /// <summary>
        /// 门店搜索
        /// </summary>
        public string StoreFilter { get { return storeFilter; } set { storeFilter = value; RaisePropertyChanged("StoreFilter"); } }

        public List<StoreEntity> StoresList { get { return storesList; } set { storesList = value; RaisePropertyChanged("StoresList"); } }

        public StoreEntity SelectStoreItem { get { return selectStoreItem; } set { selectStoreItem = value; RaisePropertyChanged("SelectStoreItem"); } }

        /// <summary>
        /// 快捷键选门店："Control1"…"Control9" 对应列表第 1…9 项，"Control0" 第 10 项
        /// </summary>
        public void AddStore(string key)
        {
            // Strips "NumPad" and every "D", so "ControlD3" becomes "Control3" (index 2) and
            // "ControlNumPad0" becomes "Control0" (index 9).
            key = key.Replace("NumPad", "").Replace("D", "");
            int number;
            // Keys without the prefix or a numeric suffix are ignored.
            if (!key.StartsWith("Control") || !int.TryParse(key.Substring("Control".Length), out number))
            {
                return;
            }
            int index = number == 0 ? 9 : number - 1;
            // A shortcut beyond the end of the list is ignored.
            if (StoresList != null && index < StoresList.Count)
            {
                Select(StoresList[index]);
            }
        }

        private void SearchStore()
        {
            StoresList = new SelectStoreBiz().GetStoreList(StoreFilter);
            // The first store is pre-selected so Enter picks it straight away; an empty result
            // clears the selection.
            SelectStoreItem = StoresList.Count > 0 ? StoresList[0] : null;
        }

        private void Select(StoreEntity store)
        {
            callback?.Invoke(store);
            DoClose();
        }
    }
}
