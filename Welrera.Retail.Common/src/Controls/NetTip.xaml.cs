/*
 * Builds a network tip control whose view model receives the canvas, message text and callback and
 * serves as the binding source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Common.Controls.ViewModel;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// NetTip.xaml 的交互逻辑
    /// </summary>
    public partial class NetTip : UserControl
    {
        public NetTip(Canvas canva, string msg, Action<bool> action)
        {
            InitializeComponent();
            var viewmodel = new NetTipViewModel(canva, msg, action);
            this.DataContext = viewmodel;
        }
    }
}
