/*
 * Hosts a sales-order list whose logic lives in GetSalesOrderViewModel, which gets this control's
 * dispatcher and its OrderGrid. When the grid initializes, its column visibility is restored from
 * the current user's saved grid configuration.
 */
namespace Welrera.Retail.BillPlugin.View {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using Welrera.Retail.BillPlugin.ViewModel;
    using Welrera.Retail.Common.Controls;
    using Welrera.Retail.Common.Helper;
    using Welrera.Retail.Entity;
    using System.Linq;
    using Welrera.Retail.Common.Business;
    using System.Collections.Generic;

    /// <summary>
    /// GetSalesOrderNew.xaml 的交互逻辑
    /// </summary>
    public partial class GetSalesOrderNew : UserControl {
        private GetSalesOrderViewModel viewModel;
        public GetSalesOrderNew() {
            this.Focus();
            InitializeComponent();
            // OrderGrid is a named element that InitializeComponent assigns, so the view model
            // must be built after that call or it would receive null.
            viewModel = new GetSalesOrderViewModel(this.Dispatcher, this.OrderGrid);
            this.DataContext = viewModel;

        }
        private void dataGrid_Initialized(object sender, EventArgs e) {
            DataGrid dgrid = sender as DataGrid;
            // A grid without a Tag has no configuration key, so it keeps its markup defaults.
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? "")) return;
            var auth = CurrentAuthHelper.CurrentUser;
            GridConfigDAL gridConfig = new GridConfigDAL(auth.CompanyID, auth.UserID);
            IList<GridConfigEntity> colList = gridConfig.GetGridConfigModels(dgrid.Tag.ToString());
            if (colList == null) return;
            colList.ToList().ForEach(item => {
                // Columns are matched where Header equals ColumnName. Columns that have no entry,
                // and entries that have no column, are left untouched.
                DataGridColumn col = dgrid.Columns.FirstOrDefault(column => column.Header != null && column.Header.Equals(item.ColumnName));
                if (col != null) {
                    col.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                }
            });
        }
    }
}
