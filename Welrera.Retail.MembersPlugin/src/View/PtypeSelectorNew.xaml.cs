/*
 * Backs a window that lets the user pick an item from a grid filled by PtypeSelectorViewModel,
 * with a search box above it. The view model gets the search box, the caller's string and the
 * callback. It also becomes the DataContext, and the handlers here read it back from there.
 * Arrow-key handling depends on event order: PtypeSelector_PreviewKeyDown records the selected
 * row's position in preIndex, and Ptypes_OnKeyUp then moves the selection or hands focus back to
 * the search box. The grid's Tag names its stored column layout. dataGrid_Initialized applies that
 * layout, and Header_Setting opens an editor for it. Sorting is passed to the view model instead
 * of the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Entity;
using Welrera.Retail.MembersPlugin.ViewModel;

namespace Welrera.Retail.MembersPlugin.View
{
    /// <summary>
    /// PtypeSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class PtypeSelectorNew : BaseSelectorWindow
    {
        /// <summary>
        /// Created in the constructor and also set as the DataContext and as the "model" resource;
        /// the handlers below read the DataContext, not this field.
        /// </summary>
        private PtypeSelectorViewModel viewModel = null;
        /// <summary>
        /// Position of the selected row, recorded by PtypeSelector_PreviewKeyDown before a key is
        /// handled; Ptypes_OnKeyUp uses it to tell whether Up was pressed while the first row was
        /// already selected. It starts at 0.
        /// </summary>
        private int preIndex = 0;

        public PtypeSelectorNew(string ptypestr, Action<PtypeShowEntity> callback)
        {
            // Added as a resource before InitializeComponent so markup that refers to the "model"
            // key can resolve it while the tree is built.
            this.viewModel = new PtypeSelectorViewModel(this, ptypestr, callback);
            this.Resources.Add("model", this.viewModel);

            InitializeComponent();
            // SearchTextBox only exists once InitializeComponent has run, so the view model
            // receives it here.
            this.viewModel.txtSearch = SearchTextBox;
            this.DataContext = this.viewModel;
        }

        /// <summary>
        /// 键盘上下键切换行选中状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Ptypes_OnKeyUp(object sender, KeyEventArgs e)
        {
            // With no usable selection, Up only sends focus back to the search box.
            if (e.Key == Key.Up)
            {
                PtypeSelectorViewModel model = this.DataContext as PtypeSelectorViewModel;
                if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                {
                    this.SearchTextBox.Focus();
                    return;
                }
                else if (model.SelectItem.Index == preIndex && preIndex == 0)
                {
                    // Reached when the selected item's Index and preIndex are both 0, meaning the
                    // first row was selected before Up; focus goes to the search box and the
                    // selection is cleared, so the next Down starts again at the first row.
                    this.SearchTextBox.Focus();
                    model.SelectItem = null;
                }
                else
                {
                    // When SetFocus reports false, Up stops here without moving the selection.
                    if (!SetFocus(sender))
                    {
                        return;
                    }
                    if (model != null && model.PtypeList != null && model.PtypeList.Count > 0)
                    {
                        int totalCount = model.PtypeList.Count;
                        if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                        {
                            model.SelectItem = model.PtypeList[totalCount - 1];
                        }
                        else
                        {
                            // Moves one row up: with 5 rows and the selection at 3, it becomes 2;
                            // at 0 it stays; if the item is no longer in the list (IndexOf gives
                            // -1) it wraps to the last row, 4.
                            int curIndex = model.PtypeList.IndexOf(model.SelectItem);
                            if (curIndex == 0)
                            {
                                return;
                            }
                            else
                            {
                                model.SelectItem = model.PtypeList[curIndex < 0 ? totalCount - 1 : curIndex - 1];
                            }
                        }
                    }
                }
            }
            else if (e.Key == Key.Down)
            {
                PtypeSelectorViewModel model = this.DataContext as PtypeSelectorViewModel;
                // When SetFocus reports false, Down only selects the first row if nothing is
                // selected yet, and leaves an existing selection alone.
                if (!SetFocus(sender))
                {
                    if (model == null || model.PtypeList == null || model.PtypeList.Count == 0)
                    {
                        return;
                    }
                    if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                    {
                        model.SelectItem = model.PtypeList[0];
                    }
                }
                else
                {
                    if (model != null && model.PtypeList != null && model.PtypeList.Count > 0)
                    {
                        int totalCount = model.PtypeList.Count;
                        if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                        {
                            model.SelectItem = model.PtypeList[0];
                        }
                        else
                        {
                            // Moves one row down and stops at the end: with 5 rows, index 2
                            // becomes 3, while index 4 stays.
                            int curIndex = model.PtypeList.IndexOf(model.SelectItem);
                            if (curIndex == totalCount - 1)
                            {
                                return;
                            }
                            else
                            {
                                model.SelectItem = model.PtypeList[curIndex + 1];
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// 列头右键时弹出表格列设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_Setting(object sender, System.Windows.RoutedEventArgs e)
        {
            // The Tag names the stored layout that the column selector edits for dataGrid.Columns.
            // Focus returns to the search box when the selector reports null, and again when the
            // popup closes.
            string gridName = dataGrid.Tag.ToString();
            ColumnSelector control = new ColumnSelector(gridName, dataGrid.Columns, (arg) => {
                if (arg == null)
                {
                    SearchTextBox.Focus();
                }
            });

            PopWindowHelperNew.PopWindow(control, 500, 400, "列配置", (arg) =>
            {
                SearchTextBox.Focus();
            });
        }

        /// <summary>
        /// 按列配置设置表格各列的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            DataGrid dgrid = sender as DataGrid;
            string gridName = dgrid.Tag.ToString();
            // With no Tag there is no layout key, so every column keeps the visibility set in
            // markup.
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? ""))
            {
                return;
            }

            CurAuthUser curUser = CurrentAuthHelper.CurrentUser;
            GridConfigDAL dal = new GridConfigDAL(curUser.CompanyID, curUser.UserID);
            // Layouts are stored per company and user and keyed by the Tag. Each entry shows or
            // hides the column whose Header equals its ColumnName, and entries that match no
            // column are skipped.
            IList<GridConfigEntity> configList = dal.GetGridConfigModels(dgrid.Tag.ToString());
            if (configList != null)
            {
                configList.ToList().ForEach(item =>
                {
                    DataGridColumn column = dgrid.Columns.FirstOrDefault(column_ => column_.Header.Equals(item.ColumnName));
                    if (column != null)
                    {
                        column.Visibility = item.IsVisable ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    }
                });

                // Runs only when a configuration list came back; without one, the three columns
                // below keep their markup visibility.
                ConfigColumnHeader(dgrid, configList);
            }
        }

        /// <summary>
        /// 配置表头
        /// </summary>
        /// <param name="dgrid"></param>
        /// <param name="configList"></param>
        private void ConfigColumnHeader(DataGrid dgrid, IList<GridConfigEntity> configList)
        {
            // The origin, specification and model columns are collapsed when the layout has no
            // entry for them. When an entry exists, the loop in dataGrid_Initialized has already
            // set that column's visibility.
            GridConfigEntity gce = configList.FirstOrDefault(x => x.ColumnName == "产地");
            if (gce == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header != null && column_.Header.Equals("产地"));
                column.Visibility = System.Windows.Visibility.Collapsed;
            }

            gce = configList.FirstOrDefault(x => x.ColumnName == "规格");
            if (gce == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header != null && column_.Header.Equals("规格"));
                column.Visibility = System.Windows.Visibility.Collapsed;
            }

            gce = configList.FirstOrDefault(x => x.ColumnName == "型号");
            if (gce == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header != null && column_.Header.Equals("型号"));
                column.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 按键时记录选择行的下标值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PtypeSelector_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs before the key's own handling, so preIndex keeps the position from before the
            // key. With an empty list or no selection, the old value is kept.
            PtypeSelectorViewModel model = this.DataContext as PtypeSelectorViewModel;
            if (model == null || model.PtypeList == null || model.PtypeList.Count == 0)
            {
                return;
            }
            if (model.SelectItem != null)
            {
                this.preIndex = model.PtypeList.IndexOf(model.SelectItem);
            }
        }

        /// <summary>
        /// 切换选中行时自动设置焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Runs on every selection change, including those made by the arrow-key handler.
            SetFocus(sender);
        }

        /// <summary>
        /// 行列排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled stops the DataGrid's built-in sort; the view model's
            // SortRow orders the rows by the column's SortMemberPath.
            e.Handled = true;
            string propertyName = e.Column.SortMemberPath;
            PtypeSelectorViewModel dc = this.DataContext as PtypeSelectorViewModel;
            dc.SortRow(propertyName);
        }
    }
}
