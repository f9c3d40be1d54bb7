/*
 * Popup for choosing a grid's visible columns, built on BaseSelectorWindow and backed by a
 * ColumnSelectorViewModel that takes the grid id, its columns and a callback for the chosen
 * settings. The Tab key is swallowed so focus stays in the popup.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common.Controls
{
    public partial class ColumnSelector : BaseSelectorWindow
    {
        private ColumnSelectorViewModel viewModel;

        public ColumnSelector(string gid, ObservableCollection<DataGridColumn> columns, Action<ColumnSettingEntity> callback)
        {
            viewModel = new ColumnSelectorViewModel(gid, columns, callback);
            // The view model is added under the key "model" before InitializeComponent, so markup
            // that refers to that key can find it while it loads.
            this.Resources.Add("model", viewModel);
            InitializeComponent();
            this.DataContext = viewModel;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Tab)
            {
                e.Handled = true;
            }
            else
                base.OnKeyDown(e);
        }


    }
}
