using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.Common {
    public class TipButton : Button {
        /// <summary>
        /// The registered Tip property backs the CLR Tip property below. Values set through
        /// binding and through the property are
        /// the same value.
        /// </summary>
        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string), typeof(TipButton), null);
        private string tip;
        public string Tip {
            get { return (string)GetValue(TipProperty); }
            set {
                SetValue(TipProperty, value);
            }
        }
    }
}
