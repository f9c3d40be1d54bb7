/*
 * Customer picker window built on UserSelectorViewModel, which receives the selection callback, an
 * initial search text, a search type and a reference to SearchTextBox. Function keys switch the
 * search type: F1 selects Phone, F7 and F8 select VipName, and F9 selects VipCardNo. Up and Down
 * move the selection through UserModels. PreviewKeyDown records the selected index in preIndex
 * before KeyUp runs, so KeyUp can recognise an Up that began on the first row and send focus back
 * to the search box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity.Enum;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// UserSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class UserSelectorNew : BaseSelectorWindow
    {
        /// <param name="callback">选中触发 </param>
        /// <param name="searchKey">默认查询文本</param>
        public UserSelectorNew(Action<CustomerEntity> callback, string searchKey = "", VipSeachTypeEnum seachType = VipSeachTypeEnum.Phone)
        {
            InitializeComponent();
            ViewModel.UserSelectorViewModel model = new ViewModel.UserSelectorViewModel(callback, searchKey, seachType);
            model.tb = SearchTextBox;
            this.DataContext = model;
        }

        /// <summary>
        /// 修改当前查询方式
        /// </summary>
        /// <param name="seachType"></param>
        private void ChangeSearchType(VipSeachTypeEnum seachType)
        {

            var model = this.DataContext as ViewModel.UserSelectorViewModel;
            if (model == null)
                return;
            model.SelectItem = null;
            // SearchTypes entries are matched by ID against the enum's integer value; if none
            // matches, SearchTypeSelect becomes null.
            var selectedItem = model.SearchTypes.FirstOrDefault(p => p.ID == (int)seachType);
            model.SearchTypeSelect = selectedItem;
            SearchTextBox.Focus();
        }

        /// <summary>
        /// Holds the selected index as seen in PreviewKeyDown, that is, before the current key's
        /// KeyUp. It keeps its last value when nothing is selected or the list is empty.
        /// </summary>
        private int preIndex = 0;

        private void User_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1 )
            {
                ChangeSearchType(VipSeachTypeEnum.Phone);
            }
            else if (e.Key == Key.F7 )
            {
                ChangeSearchType(VipSeachTypeEnum.VipName);
            }
            else if ( e.Key == Key.F8 )
            {
                ChangeSearchType(VipSeachTypeEnum.VipName);
            }
            else if (e.Key == Key.F9 )
            {
                ChangeSearchType(VipSeachTypeEnum.VipCardNo);
            }
            else if (e.Key == Key.Up)
            {
                var vm = this.DataContext as ViewModel.UserSelectorViewModel;
                // With nothing selected, Up only returns focus to the search box.
                if (vm.SelectItem == null || string.IsNullOrEmpty(vm.SelectItem.ID))
                {
                    this.SearchTextBox.Focus();
                }
                else
                {
                    // Leaving the grid requires the selection to be on row 0 both at key-down and
                    // now. Example: with row 1 selected, Up records preIndex 1, so even if row 0
                    // is selected at key-up, focus stays in the grid. A second Up records 0, then
                    // clears the selection and focuses the search box.
                    if (vm.UserModels.IndexOf(vm.SelectItem) == preIndex && preIndex == 0)
                    {
                        this.SearchTextBox.Focus();
                        vm.SelectItem = null;
                    }
                    else
                    {
                        if (!SetFocus(sender)) return;
                        if (vm == null || vm.UserModels == null || vm.UserModels.Count == 0) return;
                        int totalNumber = vm.UserModels.Count;
                        if (vm.SelectItem == null || string.IsNullOrEmpty(vm.SelectItem.ID))
                        {
                            vm.SelectItem = vm.UserModels[totalNumber - 1];
                        }
                        else
                        {
                            int index = vm.UserModels.IndexOf(vm.SelectItem);
                            if (index == 0)
                            {
                                return;
                            }
                            // Otherwise Up steps back one row and stops at row 0, and a selection
                            // not in the list (index -1) jumps to the last row.
                            vm.SelectItem = vm.UserModels[index < 0 ? totalNumber - 1 : index - 1];
                        }
                    }
                }

            }
            else if (e.Key == Key.Down)
            {
                var vm = this.DataContext as ViewModel.UserSelectorViewModel;
                // When SetFocus returns false, Down only picks row 0 if nothing usable is
                // selected. When it returns true, Down steps forward and stops at the last row
                // without wrapping.
                if (!SetFocus(sender))
                {
                    if (vm == null || vm.UserModels == null || vm.UserModels.Count == 0)
                    {
                        return;
                    }
                    else if (vm.SelectItem == null || string.IsNullOrEmpty(vm.SelectItem.ID))
                    {
                        vm.SelectItem = vm.UserModels[0];
                    }
                }
                else
                {
                    if (vm == null || vm.UserModels == null || vm.UserModels.Count == 0) return;
                    int totalNumber = vm.UserModels.Count;
                    if (vm.SelectItem == null || string.IsNullOrEmpty(vm.SelectItem.ID))
                    {
                        vm.SelectItem = vm.UserModels[0];
                    }
                    else
                    {
                        int index = vm.UserModels.IndexOf(vm.SelectItem);
                        if (index == totalNumber - 1)
                        {
                            return;
                        }
                        vm.SelectItem = vm.UserModels[index + 1];
                    }
                }
            }
        }

        private void UserSelector_OnLoaded(object sender, RoutedEventArgs e)
        {
            string prev = SearchTextBox.Text;
            // The caret is placed after any prefilled search text before focusing, so typing
            // extends that text instead of inserting before it.
            SearchTextBox.SelectionStart = prev.Length;
            SearchTextBox.Focus();
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFocus(sender);
        }

        private void UserSelector_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = this.DataContext as ViewModel.UserSelectorViewModel;
            // The empty branch skips recording when the list is missing or empty, and a null
            // selection also leaves preIndex unchanged.
            if (viewModel == null || viewModel.UserModels == null || viewModel.UserModels.Count == 0){}
            else if (viewModel.SelectItem != null)
            {
                preIndex = viewModel.UserModels.IndexOf(viewModel.SelectItem);
            }
        }

        private void SearchTextBox_TouchUp(object sender, TouchEventArgs e)
        {
            try
            {
                // The TouchMode setting is read for the current user's company. Only the value "1"
                // starts the soft keyboard, and a missing setting does nothing.
                SysConfigEntity sys = SysConfigManager.GetSysConfigByName("TouchMode", CurrentAuthHelper.CurrentUser.CompanyID);
                if (sys != null)
                {
                    if (sys.ConfigValue.Equals("1"))
                    {
                        SoftKeyboard.Instance.Start();
                    }
                }
            }
            catch (Exception w)
            {
                // Any exception in the lookup or the keyboard start is logged and swallowed rather
                // than rethrown from the touch handler.
                Loger.WriteErrorLog("调用软件盘失败", w);
            }
        }
    }
}
