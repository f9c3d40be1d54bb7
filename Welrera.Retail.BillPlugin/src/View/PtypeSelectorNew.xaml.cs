/*
 * Code-behind for a product selector window: it builds a PtypeSelectorViewModel with the caller's
 * callback and gives it to the XAML as both the "model" resource and the DataContext. Arrow keys
 * move the view model's SelectItem through PtypeList. PreviewKeyDown records the row index before
 * KeyUp acts, so that Up on the first row can send focus back to the search box. When the grid
 * initializes, saved settings for the current company and user set each column's visibility.
 * Sorting is handed to the view model, and typed text pulls focus back to the search box.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Welrera.Retail.Entity;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.BillPlugin.ViewModel;
using System.Linq;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PtypeSelectorNew.xaml 的交互逻辑
    /// </summary>
    public partial class PtypeSelectorNew : BaseSelectorWindow
    {
        /// <summary>
        /// Shared with the XAML as the "model" resource and as the DataContext; the handlers read
        /// it back through DataContext.
        /// </summary>
        private PtypeSelectorViewModel viewModel;

        public PtypeSelectorNew(string ptypestr, Action<PtypeShowEntity> callback)
        {
            // Registered in Resources before InitializeComponent so that XAML references to the
            // "model" resource can resolve while the markup loads.
            viewModel = new PtypeSelectorViewModel(this, ptypestr, callback);
            this.Resources.Add("model", viewModel);
            InitializeComponent();
            // SearchTextBox exists only after InitializeComponent, so the view model gets its
            // reference here.
            viewModel.txtSearch = this.SearchTextBox;
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Runs after PtypeSelector_PreviewKeyDown has stored preIndex for the same key press. Up
        /// walks toward the first row and Down toward the last, and both stop at the end rather
        /// than wrapping.
        /// </summary>
        private void Ptypes_OnKeyUp(object sender, KeyEventArgs e)
        {
            PtypeSelectorViewModel model = null;
            if (e.Key == Key.Up)
            {
                model = this.DataContext as PtypeSelectorViewModel;
                // With no selection, or a selected item whose Id is empty, Up leaves the grid for
                // the search box.
                if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                {
                    this.SearchTextBox.Focus();
                    return;
                }
                // preIndex was taken before this key was processed, so both values being 0 means
                // the first row was already selected; Up there clears the selection and returns to
                // the search box.
                if (model.SelectItem.Index == preIndex && preIndex == 0)
                {
                    this.SearchTextBox.Focus();
                    model.SelectItem = null;
                    return;
                }
                if (!SetFocus(sender))
                {
                    return;
                }

                if (model == null || model.PtypeList == null || model.PtypeList.Count == 0)
                {
                    return;
                }
                int ptypeCount = model.PtypeList.Count;
                if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                {

                    model.SelectItem = model.PtypeList[ptypeCount - 1];
                }
                else
                {
                    // IndexOf returns -1 if the selected item is no longer in the list, and that
                    // case jumps to the last row; with 5 rows, index 3 moves to 2 and index -1
                    // moves to 4.
                    int index = model.PtypeList.IndexOf(model.SelectItem);
                    if (index == 0)
                    {
                        return;
                    }
                    model.SelectItem = model.PtypeList[index < 0 ? ptypeCount - 1 : index - 1];
                }
            }
            else if (e.Key == Key.Down)
            {
                model = this.DataContext as PtypeSelectorViewModel;

                // When SetFocus returns false, Down only places a selection on row 0 if none
                // exists and never advances an existing one.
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
                    return;
                }
                else
                {
                    if (model == null || model.PtypeList == null || model.PtypeList.Count == 0)
                    {
                        return;
                    }
                    int ptypeCount = model.PtypeList.Count;
                    if (model.SelectItem == null || string.IsNullOrEmpty(model.SelectItem.Id))
                    {

                        model.SelectItem = model.PtypeList[0];
                    }
                    else
                    {
                        int index = model.PtypeList.IndexOf(model.SelectItem);
                        // The last row is a hard stop: with 5 rows, index 4 stays put while index
                        // 2 moves to 3.
                        if (index == ptypeCount - 1)
                        {
                            return;
                        }
                        model.SelectItem = model.PtypeList[index + 1];
                    }

                }
            }
        }

        /// <summary>
        /// Opens the column selector for this grid, keyed by the grid's Tag, in a 500 by 400 popup;
        /// the search box regains focus when the selector reports a null result and from the
        /// popup's callback.
        /// </summary>
        private void Header_Setting(object sender, RoutedEventArgs e)
        {
            string tag = this.dataGrid.Tag.ToString();
            var selectorControl = new ColumnSelector(tag, this.dataGrid.Columns, (ColumnSettingEntity arg) =>
             {
                 if (arg == null)
                 {
                     SearchTextBox.Focus();

                 }
             });
            PopWindowHelperNew.PopWindow(selectorControl, 500, 400, "列配置", (arg) =>
            {
                SearchTextBox.Focus();
            }, false, null);
        }

        /// <summary>
        /// An empty Tag means the grid has no key for saved settings, so its columns keep their
        /// XAML visibility.
        /// </summary>
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            var dgrid = sender as DataGrid;
            var Tag = dgrid.Tag?.ToString() ?? "";
            if (string.IsNullOrEmpty(Tag))
            {
                return;
            }
            // Saved settings are scoped to the signed-in user's company and user IDs.
            var userModel = Common.Business.CurrentAuthHelper.CurrentUser;
            Common.Business.GridConfigDAL dal = new Common.Business.GridConfigDAL(userModel.CompanyID, userModel.UserID);
            var configModelList = dal.GetGridConfigModels(dgrid.Tag.ToString());

            if (configModelList != null)
            {
                // Each saved entry is matched to a column by header text; entries without a
                // matching column are ignored.
                configModelList.ToList().ForEach(item =>
                {
                    var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header.Equals(item.ColumnName));
                    if (column != null)
                    {
                        column.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
                // Runs after the saved entries are applied, so the three optional columns end up
                // hidden whenever the settings lack an entry for them.
                ConfigColumnHeader(dgrid, configModelList);
            }
        }

        /// <summary>
        /// Collapses each of the three named columns that has no entry in configList, whatever its
        /// visibility in XAML; a column that has an entry keeps the visibility set from that entry.
        /// </summary>
        private void ConfigColumnHeader(DataGrid dgrid, IList<GridConfigEntity> configList)
        {
            GridConfigEntity productAreaField = configList.FirstOrDefault(x => x.ColumnName == "产地");
            if (productAreaField == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header.Equals("产地"));
                column.Visibility = Visibility.Collapsed;
            }

            productAreaField = configList.FirstOrDefault(x => x.ColumnName == "规格");
            if (productAreaField == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header.Equals("规格"));
                column.Visibility = Visibility.Collapsed;
            }

            productAreaField = configList.FirstOrDefault(x => x.ColumnName == "型号");
            if (productAreaField == null)
            {
                var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header.Equals("型号"));
                column.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Row index of the selection just before the latest key press; it keeps its previous value
        /// when nothing is selected or the list is empty.
        /// </summary>
        private int preIndex = 0;
        private void PtypeSelector_PreviewKeyDown(object sender, KeyEventArgs e)
        {


            PtypeSelectorViewModel model = this.DataContext as PtypeSelectorViewModel;
            if (model == null || model.PtypeList == null || model.PtypeList.Count == 0)
            {
                return;
            }
            if (model.SelectItem != null)
            {

                // Recorded in the preview phase, before the key reaches the grid, so
                // Ptypes_OnKeyUp can tell whether the selection started on row 0.
                preIndex = model.PtypeList.IndexOf(model.SelectItem);
            }
        }

        private void dataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFocus(sender);
        }

        /// <summary>
        /// 表格排序
        /// </summary>
        private void dataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // Marking the event handled suppresses the DataGrid's built-in sort, so SortRow alone
            // orders the rows by the column's SortMemberPath.
            e.Handled = true;
            var sortColumn = e.Column.SortMemberPath;
            PtypeSelectorViewModel model = this.DataContext as PtypeSelectorViewModel;
            model.SortRow(sortColumn);
        }

        /// <summary>
        /// 光标移到搜索窗口
        /// </summary>
        protected void ptypeSearch_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Text typed while another control has focus moves focus to the search box, unless
            // txtPtypeProperty is focused.
            if (e.OriginalSource != this.SearchTextBox && !this.txtPtypeProperty.IsFocused)
            {
                SearchTextBox.Focus();
            }
        }
    }
}
