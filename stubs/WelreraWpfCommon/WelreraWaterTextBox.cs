// Stand-in for the maker's WelreraWpfCommon control library: the watermark text box the views use.
using System.Windows;
using System.Windows.Controls;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace WelreraWpfCommon
{
    /// <summary>
    /// 水印文本框：内容为空时显示水印文字
    /// </summary>
    public class WelreraWaterTextBox : TextBox
    {
        public static readonly DependencyProperty WaterMarkProperty =
            DependencyProperty.Register("WaterMark", typeof(string), typeof(WelreraWaterTextBox), new PropertyMetadata(string.Empty));

        static WelreraWaterTextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WelreraWaterTextBox), new FrameworkPropertyMetadata(typeof(WelreraWaterTextBox)));
        }

        /// <summary>
        /// 水印文字
        /// </summary>
        public string WaterMark
        {
            get { return (string)GetValue(WaterMarkProperty); }
            set { SetValue(WaterMarkProperty, value); }
        }
    }
}
