/*
 * Holds the first and last realized item indexes plus the first realized item's line top and left
 * offset.
 */
using System.Windows.Controls;

namespace Welrera.Retail.Common.ControlExtention
{
    public class ItemLayoutInfo
    {
        public int FirstRealizedItemIndex;
        public double FirstRealizedLineTop;
        public double FirstRealizedItemLeft;
        public int LastRealizedItemIndex;
    }
}
