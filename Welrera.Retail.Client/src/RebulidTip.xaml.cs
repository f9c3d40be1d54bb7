/*
 * Window with no logic beyond loading its XAML layout.
 */
using System.Windows;

namespace Welrera.Retail.Client
{
    /// <summary>
    /// 系统重建时的等待提示
    /// </summary>
    public partial class RebulidTip : Window
    {
        public RebulidTip()
        {
            InitializeComponent();
        }
    }
}
