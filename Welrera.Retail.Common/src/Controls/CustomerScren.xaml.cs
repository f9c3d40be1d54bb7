/*
 * Hosts the customer-facing screen. The constructor builds a view model, publishes it in the
 * static field and as resource "model", and hands it the three image elements. Loading sizes the
 * main image and starts image and advert initialisation. A double-click moves the control onto a
 * non-primary screen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Welrera.Retail.Common.Controls.ViewModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace Welrera.Retail.Common.Controls
{
    /// <summary> 客显屏
    /// CustomerScren.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerScren : ScrenStateBase
    {
        /// <summary>
        /// Shared static reference that each new instance overwrites.
        /// </summary>
        public static CustomerScrenViewModel viewModel;

        public CustomerScren()
        {
            viewModel = new CustomerScrenViewModel();
            // Registered before InitializeComponent so markup that resolves the "model" key can
            // find it.
            Resources.Add("model", viewModel);
            InitializeComponent();
            viewModel.image = this.MyImage;
            viewModel.imageAli = this.imgAli;
            viewModel.imageWechat = this.imgWx;
            DataContext = viewModel;
        }

        private void CustomerScren_OnLoaded(object sender, RoutedEventArgs e)
        {
            var model = DataContext as CustomerScrenViewModel;
            if (model == null) return;

            MyImage.Width = model.imgWidth;
            MyImage.Height = model.imgHeight;
            model.InitScrenImages();
            //资讯初始化
            model.InitAdvPics();
        }

        private void CustomerScren_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //不显示在主屏幕上
            foreach (System.Windows.Forms.Screen scrr in System.Windows.Forms.Screen.AllScreens)
            {
                // With several secondary screens the last one enumerated wins; with only a primary
                // screen nothing moves.
                if (!scrr.Primary)
                {
                    Canvas.SetLeft(this, scrr.Bounds.X);
                    Canvas.SetTop(this, scrr.Bounds.Y);
                }
            }
        }
    }
}
