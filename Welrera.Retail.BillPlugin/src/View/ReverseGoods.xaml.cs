/*
 * Hosts the reverse distribution screen: the constructor builds a ReverseGoodsViewModel from the
 * completion callback and the delivery entity and sets it as DataContext, so bindings and commands
 * are served by that view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Common.Controls;
using CentralApiSdk.Domain;
using Welrera.Retail.BillPlugin.ViewModel;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// 逆向
    /// </summary>
    public partial class ReverseGoods : UserControl
    {
        /// <summary>
        /// 逆向配货
        /// </summary>
        public ReverseGoods(Action<bool> action, EshopDeliverEntity item)
        {
            InitializeComponent();
            ReverseGoodsViewModel model = new ReverseGoodsViewModel(action, item);
            this.DataContext = model; ;
        }
    }
}
