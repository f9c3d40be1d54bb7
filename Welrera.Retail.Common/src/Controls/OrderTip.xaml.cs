/*
 * Builds an order tip control whose view model receives the parameterless callback and becomes the
 * binding source.
 */
using System;
using Welrera.Retail.Common.Controls.ViewModel;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// orderTip.xaml 的交互逻辑
    /// </summary>
    public partial class OrderTip : UserControl
    {
        private OrderTipViewModel model;

        public OrderTip(System.Action callBack)
        {
            InitializeComponent();
            model = new OrderTipViewModel(callBack);
            this.DataContext = model;

        }
    }
}
