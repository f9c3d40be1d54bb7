/*
 * User control showing one text message; each SetMessage call overwrites the previous text of its
 * message element.
 */
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common.Controls
{
    /// <summary>
    /// TipStock 有库存的提示窗口
    /// </summary>
    public partial class TipStock : UserControl
    {
        public TipStock()
        {
            InitializeComponent();
        }

        public void SetMessage(string message)
        {
            this.message.Text = message;
            
        }
    }
}
