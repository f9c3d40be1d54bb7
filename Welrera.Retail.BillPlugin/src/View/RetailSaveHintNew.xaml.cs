/*
 * Builds the checkout dialog: it creates the view model from the order data and callback and binds
 * it as DataContext. The first time the control loads, it starts an Alipay or WeChat payment if
 * the order carries a third-party pay type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// RetailSaveHintNew.xaml 的交互逻辑：单据结算窗口
    /// </summary>
    public partial class RetailSaveHintNew : UserControl
    {
        public RetailSaveHintNew(OrderShowEntity order, string orderId, bool canUseBalance, CustomerEntity vip, OrderBillEntity oldOrder,
            object pointRules, bool canEnable, Action<bool, decimal, decimal> callback)
        {
            InitializeComponent();
            var model = new RetailSaveHintViewModel(order, callback, orderId, canUseBalance, vip, oldOrder, canEnable, pointRules);
            this.DataContext = model;
            // 开单时扫入的付款码在窗口显示后直接发起支付：1 支付宝，2 微信
            RoutedEventHandler loaded = null;
            loaded = (s, e) =>
            {
                // Unhooking before paying means that a later Loaded event, which WPF raises again
                // whenever the control re-enters the visual tree, does not start a second payment.
                Loaded -= loaded;
                if (order.ThirdPayType == 1)
                {
                    model.AliPay(true);
                }
                else if (order.ThirdPayType == 2)
                {
                    model.WechatPay(true);
                }
            };
            Loaded += loaded;
        }
    }
}
