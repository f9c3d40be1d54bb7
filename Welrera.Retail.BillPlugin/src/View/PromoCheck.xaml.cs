/*
 * Shows a promotion check screen. The constructor hands the promotion rules, product list,
 * customer and result callback to a PromoCheckViewModel and makes it the data context, so the view
 * model decides what is done with the result. The rest of the code moves the caret to the end of a
 * text box when that box gains focus, and offers a visual-tree search helper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Welrera.Retail.BillPlugin.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// PromoCheck.xaml 的交互逻辑
    /// </summary>
    public partial class PromoCheck : UserControl
    {
        /// <summary>
        /// Created after InitializeComponent, so the bindings resolve once DataContext is set.
        /// </summary>
        private PromoCheckViewModel viewModel;
        /// <summary>
        /// 初始化的数据
        /// </summary>
        /// <param name="promoList"></param>
        /// <param name="ptypeList"></param>
        public PromoCheck(IList<Welrera.Retail.Entity.ErpPromo.RetailPromotionRuleShowEntity> promoList, IList<PtypeShowEntity> ptypeList, CustomerEntity customer,Action<ErpPromo.Entity.PromoResultAll> callback)
        {
            this.InitializeComponent();
            viewModel = new PromoCheckViewModel(promoList, ptypeList, customer, callback);            
            this.DataContext = viewModel;
        }

        private void dataGrid_Initialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Depth-first search below parent for the first visual of type T; returns null when there
        /// is none.
        /// </summary>
        protected static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        private void Bills_OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        private void xcount_Error(object sender, ValidationErrorEventArgs e)
        {
        }

        private void xcount_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only TextBox senders are handled; setting SelectionStart to the text length leaves
            // the caret after the last character.
            TextBox box = sender as TextBox;
            if (box != null)
            {
                box.SelectionStart = box.Text.Length;
            }
        }

        private void BCLoaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
