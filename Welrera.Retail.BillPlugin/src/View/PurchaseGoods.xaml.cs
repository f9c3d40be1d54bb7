/*
 * Code-behind for a purchase goods panel: it creates a PurchaseGoodsViewModel with the control's
 * dispatcher and a callback that refocuses the search box. It applies saved column visibility when
 * the grid initializes, and on load it focuses the search box and starts the view model's data
 * loading.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PurchaseGoods.xaml 的交互逻辑
    /// </summary>
    public partial class PurchaseGoods : UserControl
    {
        /// <summary>
        /// Stays null until BCLoaded runs, so the view model's refocus callback does nothing before
        /// the control has loaded.
        /// </summary>
        private TextBox pgTxtcontainer = null;
        private PurchaseGoodsViewModel viewModel;
        public PurchaseGoods()
        {
            InitializeComponent();
            viewModel = new PurchaseGoodsViewModel(this.Dispatcher, () =>
            {
                if (this.pgTxtcontainer != null)
                {
                    this.pgTxtcontainer.Focus();
                }
            });
            this.DataContext = viewModel;
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            var dgrid = sender as DataGrid;
            var Tag = dgrid.Tag?.ToString() ?? "";
            if (string.IsNullOrEmpty(Tag))
            {
                return;
            }
            var dal = new GridConfigDAL(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
            var configModelList = dal.GetGridConfigModels(Tag);
            if (configModelList != null)
            {
                configModelList.ToList().ForEach(item =>
                {
                    // Columns without a header are skipped rather than compared.
                    var column = dgrid.Columns.FirstOrDefault(column_ => column_.Header != null && column_.Header.Equals(item.ColumnName));
                    if (column != null)
                    {
                        column.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }

        private void BCLoaded(object sender, RoutedEventArgs e)
        {
            this.SearchTextBox.Focus();
            // Stored before InitData so that later calls to the refocus callback reach the search
            // box.
            this.pgTxtcontainer = SearchTextBox;
            this.viewModel.InitData();
        }
    }
}
