/*
 * Shows one button for each type that a code matched, so the user can pick which meaning to use. A
 * click reports that type to the callback and then closes the topmost popup window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.Enums;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// SearchSelect.xaml 的交互逻辑：录入的编码同时匹配多种类型时选择其一
    /// </summary>
    public partial class SearchSelect : UserControl
    {
        /// <summary>
        /// Only these four types have captions; a key in resultDic that is not listed here makes
        /// names[key] throw KeyNotFoundException when its button is built.
        /// </summary>
        private static readonly Dictionary<SearchEnums, string> names = new Dictionary<SearchEnums, string>
        {
            { SearchEnums.Ptype, "商品" },
            { SearchEnums.Promo, "套餐" },
            { SearchEnums.VipMember, "会员" },
            { SearchEnums.SnnoPtype, "序列号商品" }
        };

        /// <param name="resultDic">匹配到的类型</param>
        /// <param name="callback">选中的类型</param>
        public SearchSelect(Dictionary<SearchEnums, object> resultDic, Action<SearchEnums> callback)
        {
            InitializeComponent();
            foreach (var key in resultDic.Keys)
            {
                var button = new Button { Content = names[key], MinWidth = 90, Margin = new Thickness(5) };
                button.Click += (s, e) =>
                {
                    // Each foreach iteration has its own key variable, so every button reports the
                    // type it was built for and not the last one in the loop.
                    callback(key);
                    PopWindowHelperNew.CloseLastWindow();
                };
                panel.Children.Add(button);
            }
        }
    }
}
