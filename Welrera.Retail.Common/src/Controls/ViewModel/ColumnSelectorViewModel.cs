/*
 * Builds one visibility setting per grid column and keeps column, stored config and caller in
 * step. Toggling a setting's IsVisable shows or collapses the matching column, saves the choice
 * under the grid id and column name, then notifies the callback.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    /// <summary>
    /// 列配置：勾选表格列是否显示，保存到 BF_GridConfig
    /// </summary>
    public class ColumnSelectorViewModel : SelectorBaseViewModel
    {
        private readonly string gid;
        private readonly ObservableCollection<DataGridColumn> columns;
        private readonly Action<ColumnSettingEntity> callback;

        /// <summary>
        /// 列的显示设置
        /// </summary>
        public ObservableCollection<ColumnSettingEntity> ColumnList { get; private set; }

        public ColumnSelectorViewModel(string gid, ObservableCollection<DataGridColumn> columns, Action<ColumnSettingEntity> callback)
        {
            this.gid = gid;
            this.columns = columns;
            this.callback = callback;
            ColumnList = new ObservableCollection<ColumnSettingEntity>();
            for (int i = 0; i < columns.Count; i++)
            {
                // Index records the column's position, so the setting stays tied to its column
                // only while the columns collection is not reordered; a null header is stored as
                // an empty name.
                var setting = new ColumnSettingEntity
                {
                    Index = i,
                    ColumnName = columns[i].Header == null ? string.Empty : columns[i].Header.ToString(),
                    IsVisable = columns[i].Visibility == Visibility.Visible
                };
                setting.PropertyChanged += Setting_PropertyChanged;
                ColumnList.Add(setting);
            }
        }

        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored, so only a visibility toggle triggers a save.
            if (e.PropertyName != "IsVisable")
                return;
            var setting = (ColumnSettingEntity)sender;
            columns[setting.Index].Visibility = setting.IsVisable ? Visibility.Visible : Visibility.Collapsed;
            // Each toggle is written at once for the current company and user, with no batching.
            var dal = new GridConfigDAL(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.UserID);
            dal.SaveGridConfigModels(gid, new GridConfigEntity { ColumnName = setting.ColumnName, IsVisable = setting.IsVisable });
            // The callback is optional and runs after both the column and the stored config are
            // updated.
            if (callback != null)
                callback(setting);
        }
    }
}
