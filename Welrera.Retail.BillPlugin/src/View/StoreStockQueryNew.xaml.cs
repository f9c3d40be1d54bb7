/*
 * Store stock query view that links StoreStockViewModel to the controls named here. The
 * constructor fills the view model's focus command properties with lambdas that act on txtPtypeNo,
 * txtPropName and cbPosList. ShortcutKeyCommand dispatches keys to them: F1, F2 and F3 go to those
 * focus commands, F5 to EnterSelectBillCommand and Enter to SearchStoreStockCommand. The column
 * header setting handler opens a ColumnSelector popup and afterwards returns focus to txtPtypeNo.
 */
using System;
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Common;
using System.Windows.Input;
using Welrera.Retail.Common.Controls;
using System.Collections.ObjectModel;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// StoreStockQueryNew.xaml 的交互逻辑
    /// </summary>
    public partial class StoreStockQueryNew : UserControl
    {
        StoreStockViewModel viewmodel;

        /// <summary>
        /// 门店库存查询
        /// </summary>
        public StoreStockQueryNew()
        {
            viewmodel = new StoreStockViewModel();
            // The view model's pcmodel is registered under the "model" resource key before
            // InitializeComponent, so markup that references that key can resolve it while the
            // XAML loads.
            this.Resources.Add("model", viewmodel.pcmodel);
            InitializeComponent();
            this.DataContext = viewmodel;

            viewmodel.NameFocusCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>((args =>
            {
                txtPtypeNo.Focus();
            }));


            viewmodel.PosFocusCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>((args =>
            {
                cbPosList.Focus();
                // Opening the drop-down as well as focusing it lets the user pick a POS entry
                // straight from the keyboard.
                cbPosList.IsDropDownOpen = true;
            }));

            viewmodel.PropFocusCommand = new GalaSoft.MvvmLight.Command.RelayCommand<object>((args =>
            {
                txtPropName.Focus();
            }));


            // Each key is tested in its own if, but one KeyEventArgs carries one key, so at most
            // one action runs per call.
            viewmodel.ShortcutKeyCommand = new GalaSoft.MvvmLight.Command.RelayCommand<KeyEventArgs>((e =>
            {
                if (e.Key ==Key.F1)
                {
                    if (viewmodel.NameFocusCommand != null)
                    {
                        viewmodel.NameFocusCommand.Execute(null);
                    }
                }

                if (e.Key == Key.F2)
                {
                    if (viewmodel.PropFocusCommand != null)
                    {
                        viewmodel.PropFocusCommand.Execute(null);
                    }
                }

                if (e.Key == Key.F3)
                {
                    if (viewmodel.PosFocusCommand != null)
                    {
                        viewmodel.PosFocusCommand.Execute(null);
                    }
                }

                if (e.Key == Key.F5)
                {
                    viewmodel.EnterSelectBillCommand.Execute(null);
                }
                
                

                // Enter only searches while the POS drop-down is closed, so an Enter that confirms
                // a drop-down choice does not also start a query.
                if (e.Key == Key.Return && !cbPosList.IsDropDownOpen)
                {
                    viewmodel.SearchStoreStockCommand.Execute(null);
                }
            }));
            
        }
        public void StoreStockQuery_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            txtPtypeNo.Focus();
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            
        }

        private void Header_Setting(object sender, System.Windows.RoutedEventArgs e)
        {
            ObservableCollection<DataGridColumn> columns = dataGrid.Columns;
            // dataGrid.Tag must be set, since ToString is called on it directly; its text goes to
            // ColumnSelector along with the grid's columns.
            string str = dataGrid.Tag.ToString();
            ColumnSelector columnSelector = new ColumnSelector(str, dataGrid.Columns, delegate (ColumnSettingEntity arg)
                {
                    if (arg == null)
                    {
                        txtPtypeNo.Focus();
                    }
                });
            // The popup is 500 by 400 and titled 列配置. Focus returns to txtPtypeNo when it closes,
            // and also when the selector reports a null setting.
            PopWindowHelperNew.PopWindow(columnSelector, 500.0, 400.0, "列配置", delegate (bool arg)
                {
                    txtPtypeNo.Focus();
                }, false, null);
        }
    }
}
