using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common {
    public class TipButton : Button {
        /// <summary>
        /// The registered Tip property is separate from the CLR Tip property below, which stores
        /// its value in a plain field. Values set through binding and through the property are not
        /// the same value.
        /// </summary>
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string), typeof(TipButton), null);
        private string tip;
        public string Tip {
            get { return tip; }
            set {
                tip = value;
            }
        }
    }
}
