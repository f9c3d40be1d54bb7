/*
 * User control that shows a single line of text; SetMessage replaces whatever the message text
 * block held before.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// Tip.xaml 的交互逻辑
    /// </summary>
    public partial class Tip : UserControl
    {
        public Tip()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            this.message.Text = message;
            
        }
    }
}
