/*
 * Hosts the remark editor, and all of its behaviour lives in the view model it binds.
 */
using System;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.ViewModel;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// EditRemark.xaml 的交互逻辑：编辑备注
    /// </summary>
    public partial class EditRemark : UserControl
    {
        /// <param name="remark">原备注</param>
        /// <param name="okAction">确定时收到新备注</param>
        public EditRemark(string remark, Action<string> okAction)
        {
            InitializeComponent();
            // Passes the original remark and the confirm callback, and leaves the third argument
            // null.
            this.DataContext = new EditRemarkViewModel(remark, okAction, null);
        }
    }
}
