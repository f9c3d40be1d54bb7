/*
 * Serial-number entry view that creates one view model with the control. Callbacks registered
 * through AddLoaded and AddOk therefore reach the same model that the view binds to.
 */
using System;
using System.Windows.Controls;
using Welrera.Retail.BillPlugin.ViewModel;

namespace Welrera.Retail.BillPlugin.View
{
    /// <summary>
    /// EditSnno.xaml 的交互逻辑：录入序列号
    /// </summary>
    public partial class EditSnno : UserControl
    {
        /// <summary>
        /// Created in the field initializer, so AddLoaded and AddOk can be called right after
        /// construction.
        /// </summary>
        private EditSnnoViewModel model = new EditSnnoViewModel();

        public EditSnno()
        {
            InitializeComponent();
            this.DataContext = model;
        }

        /// <summary>
        /// 加载时回调，参数为 EditSnnoViewModel
        /// </summary>
        public void AddLoaded(Action<object> loadedAction)
        {
            model.AddLoaded(loadedAction);
        }

        /// <summary>
        /// 确定时回调，参数为 EditSnnoViewModel
        /// </summary>
        public void AddOk(Action<object> okAction)
        {
            model.AddOk(okAction);
        }
    }
}
