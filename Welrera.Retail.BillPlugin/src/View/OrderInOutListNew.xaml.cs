/*
 * Lists orders through OrderInOutListModel. The view hands the model the number box and the grid,
 * maps F2 to its check command, and focuses the number box on load. Grid column visibility is
 * restored from per-user stored configuration, and a column-setting popup can change it.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// OrderInOutListNew.xaml 的交互逻辑
    /// </summary>
    public partial class OrderInOutListNew : UserControl
    {
        public OrderInOutListNew()
        {
            // InitializeComponent runs first here, so txtNumber and OrderInoutGrid exist when they
            // are handed to the model.
            InitializeComponent();
            var model = new OrderInOutListModel();
            model.txtNumber = txtNumber;
            this.DataContext = model;
            model.orderDataGrid = this.OrderInoutGrid;
        }

        /// <summary>
        /// F2 is caught in the preview phase whichever child has focus, and it is left unhandled
        /// for later handlers.
        /// </summary>
        private void OrderInout_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //功能键F2 查看采购单详情
            if (e.Key == Key.F2)
            {
                OrderInOutListModel context = (this.DataContext as OrderInOutListModel);
                context.DoCheckCommand.Execute(null);
            }
        }

        private void OrderInout_Loaded(object sender, RoutedEventArgs e)
        {
            txtNumber.Focus();
        }
        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            // The Tag is the key of this grid's stored column configuration for the current
            // company and user. Each entry is matched to a column by header text, and columns
            // without an entry keep their XAML visibility.
            DataGrid dgrid = sender as DataGrid;
            var str = dgrid.Tag.ToString();
            if (string.IsNullOrEmpty(dgrid.Tag?.ToString() ?? ""))
                return;
            CurAuthUser user = CurrentAuthHelper.CurrentUser;
            var dal = new GridConfigDAL(user.CompanyID, user.UserID);
            var listConfig = dal.GetGridConfigModels(dgrid.Tag.ToString());
            if (listConfig != null)
            {
                listConfig.ToList().ForEach(item =>
                {
                    DataGridColumn dgCol = dgrid.Columns.FirstOrDefault(column => column.Header.Equals(item.ColumnName));
                    if (dgCol != null)
                    {
                        dgCol.Visibility = item.IsVisable ? Visibility.Visible : Visibility.Collapsed;
                    }
                });
            }
        }
        private void Header_Setting(object sender, RoutedEventArgs e)
        {
            // Shows the column selector in a 500 by 400 popup. txtNumber regains focus when the
            // selector reports null and when the popup closes.
            string tag = this.OrderInoutGrid.Tag.ToString();
            ColumnSelector selector = new ColumnSelector(tag, this.OrderInoutGrid.Columns,arg=> {
                if(arg==null)
                {
                    txtNumber.Focus();
                }
            });
            PopWindowHelperNew.PopWindow(selector, 500, 400, "列配置", arg =>
            {
                txtNumber.Focus();
            });
        }
    }
}
