/*
 * Shows a transfer bill's lines for editing through OrderInOutDetailModel, which is registered as
 * the "model" resource and the DataContext before InitializeComponent. It loads the bill data on
 * load and receives the grid afterwards. A decimal text filter limits input to numbers with at
 * most four decimal places. Preview key-down resolves shortcuts for Count editing and checking.
 * Grid column visibility follows per-user stored configuration, which the header popup edits, and
 * focus returns to txtStore.
 */
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Keyboard;
using Welrera.Retail.Services.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CentralApiSdk.Domain;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// OrderInOutDetailNew.xaml 的交互逻辑
    /// </summary>
    public partial class OrderInOutDetailNew : UserControl
    {
        public OrderInOutDetailNew(TransBillEntity entity, Action<ulong> callBack)
        {
            var model = new OrderInOutDetailModel(entity, callBack);
            this.Resources.Add("model", model);

            this.DataContext = model;
            this.Loaded += (sneder, e) =>
            {
                // Bill detail is loaded only once the control is loaded, and then the store box
                // gets focus.
                model.InitOrderDetailData(null);
                txtStore.Focus();
            };
            InitializeComponent();
            // The grid field exists only after InitializeComponent, so it is handed to the model
            // afterwards.
            model.dataGrid = this.OrderInoutDetailGrid;
        }


        /// <summary>
        /// 输入小数 
        /// </summary>
        private void TextBox_TextChanged4(object sender, TextChangedEventArgs e)
        {
            // Non-numeric input is rejected first, then digits beyond four decimal places are cut
            // off. For "1.23456" the dot is at 1, so 7-1-1=5 digits follow it. The last one is
            // dropped, giving "1.2345" with the caret at the end. Setting Text raises this handler
            // again on the shortened text.
            var textBox = sender as TextBox;
            SetTextChange(sender, e);
            int index = textBox.Text.IndexOf('.');
            if (index >= 0)
            {
                int length = textBox.Text.Length - index - 1;
                if (length > 4)//只能输入四位小数
                {
                    SetTextAndSelection(textBox.Text.Substring(0, textBox.Text.Length - (length - 4)), textBox);
                }
            }
        }

        private void SetTextAndSelection(string text, TextBox textbox)
        {
            // The caret is placed after the last character, so typing continues at the end.
            int length = text.Length;
            textbox.Text = text;
            textbox.SelectionStart = length;
        }

        private void SetTextChange(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            TextChange[] textChange = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(textChange, 0);
            // Only the first change in the event is examined. If it added characters and the whole
            // text no longer parses as a double, the added characters are removed and the caret
            // goes back to the insertion point. For example, typing "a" into "12" gives "12a",
            // which is reverted to "12". A lone minus sign is removed the same way, since it does
            // not parse.
            int offSet = textChange[0].Offset;
            if (textChange[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(textBox.Text, out num))
                {
                    textBox.Text = textBox.Text.Remove(offSet, textChange[0].AddedLength);
                    textBox.Select(offSet, 0);
                }
            }
            if (string.IsNullOrWhiteSpace(textBox.Text))
            {
                textBox.Text = "";
            }
        }

        private void OrderInoutDetail_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key string is built as in the other views: lowercase, taken from SystemKey for
            // Alt combinations, and prefixed only with a single modifier. It is then looked up
            // directly or through KeyDownMapping, and an unmatched key returns unhandled.
            KeyboardManager.Instance.StartShortcut();
            Dictionary<string, ShortcutEntity> dicKey = KeyboardManager.Instance.dicKey;
            if (dicKey == null || dicKey.Count == 0)
            {
                return;
            }
            string key = e.Key.ToString().ToLower();
            if (key.ToLower() == "system")
            {
                key = e.SystemKey.ToString().ToLower();
            }
            string modifiers = e.KeyboardDevice.Modifiers.ToString();
            if (modifiers == "Control" || modifiers == "Alt" || modifiers == "Shift")
            {
                key = string.Format("{0}+{1}", modifiers, key).ToLower();
            }

            //key mapping
            Dictionary<string, string> mapping = KeyMapping.Instance.KeyDownMapping;
            string k = key;
            if (!dicKey.ContainsKey(key))
            {
                if (!mapping.Keys.Contains(key))
                    return;
                k = mapping[key];
                if (!dicKey.ContainsKey(k))
                    return;
            }

            var curKey = dicKey[k];

            if (curKey.FunctionName == "数量")
            {
                OrderInOutDetailModel model = this.DataContext as OrderInOutDetailModel;
                model.DoubleClickCellCommand.Execute("Count");
                e.Handled = true;
            }

            // Space reaches DoCheckCommand only when space is itself a registered or mapped
            // shortcut, because unmatched keys returned above.
            if (e.Key == Key.Space)
            {
                OrderInOutDetailModel model = this.DataContext as OrderInOutDetailModel;
                model.DoCheckCommand.Execute(null);
                e.Handled = true;
            }
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
            // The Tag names the stored column configuration for this company and user. Columns are
            // matched by header text, and columns with no entry keep their XAML visibility.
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
            // Opens the column selector in a 500 by 400 popup. Focus returns to txtStore when the
            // selector reports null and when the popup closes.
            string tag = this.OrderInoutDetailGrid.Tag.ToString();
            ColumnSelector selector = new ColumnSelector(tag, this.OrderInoutDetailGrid.Columns,arg=> {
                if(arg==null)
                {
                    txtStore.Focus();
                }
            });
            PopWindowHelperNew.PopWindow(selector, 500, 400, "列配置", arg =>
            {
                txtStore.Focus();
            });
        }
    }
}
