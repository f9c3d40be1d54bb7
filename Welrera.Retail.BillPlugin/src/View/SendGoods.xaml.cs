/*
 * Hosts the new distribution screen: the constructor passes the completion callback and the
 * delivery entity to a SendGoodsViewModel and binds it as DataContext after the XAML is loaded.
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
    /// 新增配货
    /// </summary>
    public partial class SendGoods : UserControl
    {
        public SendGoods(Action<bool> action, EshopDeliverEntity item)
        {
            InitializeComponent();
            SendGoodsViewModel model = new SendGoodsViewModel(action, item);
            this.DataContext = model;
        }
    }
}
