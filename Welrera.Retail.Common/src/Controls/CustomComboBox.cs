/*
 * ComboBox that flips its drop-down between open and closed on each left button release over the
 * control.
 */
using System.Windows.Controls;
namespace Welrera.Retail.Common.Controls
{
    public class CustomComboBox:ComboBox
    {
        public CustomComboBox()
        {
            this.MouseLeftButtonUp += (sender, e) =>
            {
                this.IsDropDownOpen = !this.IsDropDownOpen;
            };

        }
    }
}
