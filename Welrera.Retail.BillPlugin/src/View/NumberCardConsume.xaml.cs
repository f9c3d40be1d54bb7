/*
 * Lets a customer's card items be consumed. The constructor builds a VipCardNumberConsumeViewModel
 * from the customer and callback and registers it as both the "model" resource and the
 * DataContext. Once loaded, it fills the card details and hands the model the data grid. Key-up
 * input drives the model's commands and moves the selected row through CardDetails, then falls
 * through to the shared shortcut table. The grid's column visibility comes from per-user stored
 * configuration, which the header setting popup edits, and focus is returned to txtEtype
 * afterwards.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Services.Core;
using CentralApiSdk.Domain;

namespace Welrera.Retail.BillPlugin.View
{
    public partial class NumberCardConsume : BaseSelectorWindow
    {
        public NumberCardConsume(CustomerEntity entity, Action<bool> callBack)
        {
            var model = new VipCardNumberConsumeViewModel(entity, callBack);
            // The model is registered as a resource before InitializeComponent, so resource
            // lookups made while the XAML loads can already find it under "model".
            this.Resources.Add("model", model);
            this.DataContext = model;
            this.Loaded += (sneder, e) =>
            {
                // Card details are loaded only once the window is loaded, and then the entry box
                // takes focus; passing null gives the init command no argument.
                model.InitCardDetailInfo(null);
                txtEtype.Focus();
            };
                       
            InitializeComponent();
            // The named grid field is only set by InitializeComponent, so the model can be given
            // the grid only after that call.
            model.dataGrid = dataGrid;          
        }



        #region 方法

        private void User_OnKeyUp(object sender, KeyEventArgs e)
        {
            // F3 and F4 do not return early, so after toggling or searching the key still goes on
            // to the shortcut lookup at the end.
            VipCardNumberConsumeViewModel context = (this.DataContext as VipCardNumberConsumeViewModel);

            if (context == null)
            {
                return;
            }

            //F4  搜索
            if (e.Key == Key.F4)
            {
                context.EnterEtypCodeCommand.Execute(null);
            }
            //F3 是否打印
            if (e.Key == Key.F3)
            {
                context.NeedPrint = !context.NeedPrint;
            }
            if (e.Key == Key.Space)
            {
                context.DoCheckCommand.Execute(null);
            }
            else if (e.Key == Key.Up)
            {
                VipCardNumberConsumeViewModel itemsSource = this.DataContext as VipCardNumberConsumeViewModel;
                // Up does nothing until some row is selected.
                if (itemsSource.CardInfoSelectedItem == null || string.IsNullOrEmpty(itemsSource.CardInfoSelectedItem.PtypeId.ToString()))
                {
                    return;
                }

                // When SetFocus reports false, the selection is left unchanged.
                bool result = SetFocus(sender);
                if (!result)
                {
                    return;
                }

                if (itemsSource == null || itemsSource.CardDetails == null || itemsSource.CardDetails.Count == 0)
                {
                    return;
                }
                var count = itemsSource.CardDetails.Count;
                if (itemsSource.CardInfoSelectedItem == null || String.IsNullOrEmpty(itemsSource.CardInfoSelectedItem.PtypeId.ToString()))
                {
                    itemsSource.CardInfoSelectedItem = itemsSource.CardDetails[count - 1];
                    return;
                }
                // The first row stays selected, so Up does not wrap. An item that is not in the
                // list (index -1) jumps to the last row. With 5 rows, index 3 moves to 2 and index
                // -1 moves to 4.
                var index = itemsSource.CardDetails.IndexOf(itemsSource.CardInfoSelectedItem);
                if (index == 0)
                {
                    return;
                }
                itemsSource.CardInfoSelectedItem = itemsSource.CardDetails[index < 0 ? count - 1 : index - 1];
            }
            else if (e.Key == Key.Down)
            {
                VipCardNumberConsumeViewModel itemsSource = this.DataContext as VipCardNumberConsumeViewModel;
                // If SetFocus returns false, Down only picks the first row when nothing is
                // selected yet. Otherwise it keeps the current row and skips the shortcut lookup
                // below.
                bool result = SetFocus(sender);
                if (!result)
                {
                    if (itemsSource == null || itemsSource.CardDetails == null || itemsSource.CardDetails.Count == 0)
                    {
                        return;
                    }
                    if (itemsSource.CardInfoSelectedItem == null || String.IsNullOrEmpty(itemsSource.CardInfoSelectedItem.PtypeId.ToString()))
                    {
                        itemsSource.CardInfoSelectedItem = itemsSource.CardDetails[0];
                    }
                    return;
                }
                if (itemsSource == null || itemsSource.CardDetails == null || itemsSource.CardDetails.Count == 0)
                {
                    return;
                }
                var count = itemsSource.CardDetails.Count;
                if (itemsSource.CardInfoSelectedItem == null || String.IsNullOrEmpty(itemsSource.CardInfoSelectedItem.PtypeId.ToString()))
                {
                    itemsSource.CardInfoSelectedItem = itemsSource.CardDetails[0];
                    return;
                }
                var index = itemsSource.CardDetails.IndexOf(itemsSource.CardInfoSelectedItem);
                // The last row stays selected. With 5 rows, index 2 moves to 3, and an unlisted
                // item (index -1) moves to row 0.
                if (index == count - 1)
                {
                    return;
                }
                itemsSource.CardInfoSelectedItem = itemsSource.CardDetails[index + 1];
            }
            KeyboardManager.Instance.StartShortcut();
            Dictionary<string, ShortcutEntity> dicKey = KeyboardManager.Instance.dicKey;
            if (dicKey == null || dicKey.Count == 0)
            {
                return;
            }
            // Alt combinations report Key.System, so the real key is read from SystemKey instead.
            string key = e.Key.ToString().ToLower();
            if (key.ToLower() == "system")
            {
                key = e.SystemKey.ToString().ToLower();
            }
            string modifiers = e.KeyboardDevice.Modifiers.ToString();
            // Only a single modifier is prefixed, so Ctrl+F becomes "control+f". A combined value
            // such as "Control, Shift" adds no prefix.
            if (modifiers == "Control" || modifiers == "Alt" || modifiers == "Shift")
            {
                key = string.Format("{0}+{1}", modifiers, key).ToLower();
            }

            //key mapping
            Dictionary<string, string> mapping = KeyMapping.Instance.KeyDownMapping;
            string k = key;
            // The key is looked up directly first, then through KeyDownMapping. A key matching
            // neither returns without being marked handled.
            if (!dicKey.ContainsKey(key))
            {
                if (!mapping.Keys.Contains(key))
                    return;
                k = mapping[key];
                if (!dicKey.ContainsKey(k))
                    return;
            }

            var curKey = dicKey[k];

            // The 数量 shortcut opens editing of the Count cell of the current row.
            if (curKey.FunctionName == "数量")
            {
                VipCardNumberConsumeViewModel model = this.DataContext as VipCardNumberConsumeViewModel;
                model.DoubleClickCellCommand.Execute("Count");
                e.Handled = true;
            }
            // Every key that matches a shortcut is marked handled, not only 数量.
            e.Handled = true;
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            // The grid's Tag is the key under which its column configuration is stored for the
            // current company and user. Each stored entry is matched to a column whose header
            // equals its ColumnName, and columns with no entry keep the visibility set in XAML.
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
            // Opens the column selector in a 500 by 400 popup. Focus returns to txtEtype when the
            // selector reports null and when the popup closes.
            string tag = this.dataGrid.Tag.ToString();
            ColumnSelector selector = new ColumnSelector(tag, this.dataGrid.Columns,arg=> {
                if(arg==null)
                {
                    txtEtype.Focus();
                }
            });
            PopWindowHelperNew.PopWindow(selector, 500, 400, "列配置", arg =>
            {
                txtEtype.Focus();
            });
        }
        #endregion
    }
}
