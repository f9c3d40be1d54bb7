/*
 * Promotion-rules help view; its PromoExplainViewModel becomes the DataContext before
 * InitializeComponent, so XAML bindings find it immediately.
 */
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.CommonPage.ViewModel;

namespace Welrera.Retail.CommonPage.Page
{
    public partial class PromoExplain : System.Windows.Controls.UserControl
    {
        PromoExplainViewModel viewModel;
        public PromoExplain( )
        {
            viewModel = new PromoExplainViewModel();
            this.DataContext = viewModel;
            InitializeComponent();
        }
    }
}
