/*
 * Code-behind for a member list view. The constructor creates a MemberListViewModel, makes it the
 * DataContext and gives it the search text box. MemberList_PreviewKeyDown is the hub for keys
 * pressed while the control is visible. Some function keys call ChangeSearchType, which picks a
 * search type and sends focus back to the search box; others execute a command on the view model.
 * Up and Down first call SetFocus to move focus into the grid's selected row, then step
 * vm.SelectItem through vm.MemberList. GetVisualChild serves both SetFocus and the F2 branch by
 * finding the cells presenter inside a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.MembersPlugin.ViewModel;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// MemberList.xaml 的交互逻辑
    /// </summary>
    public partial class MemberList : UserControl
    {
        /// <summary>
        /// The view model built in the constructor; it is also the DataContext, and the handlers
        /// cast DataContext back to it rather than reading this field.
        /// </summary>
        MemberListViewModel viewModel;
        /// <summary>
        /// Key names taken from the shared KeyMapping singleton; a key whose Key.ToString() text is
        /// in this list is ignored by MemberList_PreviewKeyDown.
        /// </summary>
        List<String> lstShieldKey=null;
        public MemberList()
        {
            lstShieldKey = Welrera.Retail.Common.Keyboard.KeyMapping.Instance.ShieldKey;
            this.InitializeComponent();
            viewModel = new MemberListViewModel();
            // Assigned after InitializeComponent, because SearchTextBox is only set once the XAML
            // has loaded; this gives the view model a direct reference to the search box.
            viewModel.txtSearchBox = SearchTextBox;
            this.DataContext = viewModel;
            SearchTextBox.Focus();
        }

        private void SearchTextBox_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void SetTextBoxFocus(object sender, string txtboxName)
        {
            // Focuses the named element only when the sender is a UserControl and the name
            // resolves to a TextBox in its name scope; in every other case nothing happens.
            var userCtrl = sender as UserControl;
            if (userCtrl == null || userCtrl.FindName(txtboxName) == null)
                return;
            var txtbox = userCtrl.FindName(txtboxName) as TextBox;
            if (txtbox != null)
                txtbox.Focus();
        }

        private void ChangeSearchType(VipSeachTypeEnum seachType)
        {
            var vm = this.DataContext as MemberListViewModel;
            if (vm == null)
                return;
            // Matches the enum's integer value against each entry's ID; when no entry matches,
            // FirstOrDefault gives null and that null becomes SearchTypeSelect.
            var type = vm.SearchTypes.FirstOrDefault(p => p.ID == (int)seachType);
            vm.SearchTypeSelect = type;
            SearchTextBox.Focus();
        }

        private void MemberList_OnKeyUp(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// 让表格选中行的第一个单元格获取焦点
        /// </summary>
        protected bool SetFocus(object sender)
        {
            // The result tells the Up/Down branches whether to move the selection. It returns
            // false when the grid is missing, already focused, or its first selected cell already
            // has focus, so the key is left to the grid. It returns true after focusing the first
            // cell, or when SelectedIndex is -1, so the caller can choose a starting row.
            UserControl owner = sender as UserControl;
            if (owner == null)
                return false;
            System.Windows.Controls.DataGrid grid = owner.FindName("dataGrid") as System.Windows.Controls.DataGrid;
            if (grid == null)
                return false;
            if (grid.IsFocused == true)
                return false;
            if (grid.SelectedIndex == -1)
                return true;
            // ContainerFromIndex gives null when the selected row has no generated container, for
            // example when virtualization has not realized it, and that case ends with false.
            DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(grid.SelectedIndex);
            if (row == null)
                return false;
            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
                return false;
            // Index 0 is the first column's cell; if no cell comes back, the method still returns
            // true without moving focus.
            DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
            if (cell != null)
            {
                if (cell.IsFocused)
                {
                    return false;
                }
                cell.Focus();
            }
            return true;
        }

        /// <summary>
        /// 得到指定类型的子元素
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // Depth-first, pre-order search. Each child is tested before its own descendants, and
            // the first match stops the loop, so the match found first along the earliest branch
            // wins. default(T), which is null here, is returned when no descendant is a T.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                    child = GetVisualChild<T>(v);

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        private void MemberList_OnLoaded(object sender, RoutedEventArgs e)
        {
            SearchTextBox.Focus();
        }

        private void MemberList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A control that is not visible ignores every key, so its shortcuts do not fire while
            // it is hidden.
            if (this.Visibility != Visibility.Visible)
            {
                return;
            }
            // The enum name, for example "F5", is the text compared against the shield list.
            var key = e.Key.ToString();
            if (lstShieldKey.Contains(key))
            {
                return;
            }
            if (e.Key == Key.F1)
            {
                ChangeSearchType(VipSeachTypeEnum.VipCardNo);
            }
            else if (e.Key == Key.F2)//表格选中行获取焦点
            {
                // This branch differs from SetFocus: it does nothing when no row is selected, and
                // it focuses the cell even when the grid itself already has focus.
                UserControl owner = sender as UserControl;
                if (owner == null)
                    return;
                System.Windows.Controls.DataGrid grid = owner.FindName("dataGrid") as System.Windows.Controls.DataGrid;
                if (grid == null)
                    return;

                if (grid.SelectedIndex == -1)
                    return;

                DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(grid.SelectedIndex);
                if (row == null)
                    return;
                DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
                if (presenter == null)
                    return;
                DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(0) as DataGridCell;
                if (cell != null)
                    cell.Focus();
            }
            else if (e.Key == Key.F3)
            {
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null)
                    return;
                // The control's own runtime type is passed as the command parameter.
                vm.CreateCommand.Execute(this.GetType());
            }
            else if (e.Key == Key.F5)
            {
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null)
                    return;
                vm.RechargeCommand.Execute(null);
            }
            else if (e.Key == Key.F4)
            {
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null)
                    return;
                vm.EditCommand.Execute(null);
            }
            else if (e.Key == Key.F7)
            {
                ChangeSearchType(VipSeachTypeEnum.Phone);
            }
            else if (e.Key == Key.F8)
            {
                ChangeSearchType(VipSeachTypeEnum.VipName);
            }
            else if (e.Key == Key.F9)
            {
                ChangeSearchType(VipSeachTypeEnum.CardType);
            }
            else if (e.Key == Key.F11)//下载
            {
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null)
                    return;
                vm.DownloadCommand.Execute(null);
            }
            else if (e.Key == Key.F12)//上传
            {
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null)
                    return;
                vm.UploadCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                // When SetFocus returns false, the handler stops here, so the selection is not
                // changed by this code.
                if (!this.SetFocus(sender))
                    return;
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null || vm.MemberList == null || vm.MemberList.Count == 0)
                    return;
                var count = vm.MemberList.Count;
                if (vm.SelectItem == null)
                {
                    // With no selection, Up starts from the bottom: with 5 members it selects
                    // MemberList[4]; with a selection at index 3 it moves to index 2.
                    vm.SelectItem = vm.MemberList[count - 1];
                }
                else
                {
                    var index = vm.MemberList.IndexOf(vm.SelectItem);
                    //第一行或未找到时不移动
                    if (index == 0 || index == -1)
                    {
                        return;
                    }
                    vm.SelectItem = vm.MemberList[index - 1];
                }
            }
            else if (e.Key == Key.Down)
            {
                if (!this.SetFocus(sender))
                    return;
                var vm = this.DataContext as MemberListViewModel;
                if (vm == null || vm.MemberList == null || vm.MemberList.Count == 0)
                    return;
                var count = vm.MemberList.Count;
                if (vm.SelectItem == null)
                {
                    // With no selection, Down starts from the top with MemberList[0]; with 5
                    // members a selection at index 3 moves to index 4, and one at index 4 stays.
                    vm.SelectItem = vm.MemberList[0];
                }
                else
                {
                    var index = vm.MemberList.IndexOf(vm.SelectItem);
                    //最后一行或未找到时不移动
                    if (index == count - 1 || index == -1)
                    {
                        return;
                    }
                    vm.SelectItem = vm.MemberList[index + 1];
                }
            }
        }

    }
}
