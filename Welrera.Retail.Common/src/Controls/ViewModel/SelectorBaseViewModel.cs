/*
 * Base view model for popup selectors: CloseCommand routes to DoClose, which refuses to close
 * while Handling is set and otherwise closes the soft keyboard and then the most recent popup
 * window. Callers set Handling to block closing, and derived classes may replace CloseCommand
 * through its public setter.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Common.Controls.ViewModel
{
    /// <summary>
    /// 自选控件基类
    /// </summary>
    public class SelectorBaseViewModel : ViewModelBase
    {
        /// <summary>
        /// 关闭此控件
        /// </summary>
        public RelayCommand<object> CloseCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectorBaseViewModel()
        {
            // Runs before any derived constructor body, so a derived class can overwrite
            // CloseCommand afterwards.
            RegisterMVVMCommand();
        }

        /// <summary>
        /// 注册MVVM命令
        /// </summary>
        public void RegisterMVVMCommand()
        {
            //关闭选择器
            CloseCommand = new RelayCommand<object>((args) =>
            {
                DoClose();
            });
        }

        public void DoClose()
        {
            // While Handling is true the popup stays open and HandleString is shown instead.
            if (Handling)
            {
                TipMessageManager.ShowMessage(HandleString);
            }
            else
            {
                try
                {
                    // A keyboard failure is logged and does not stop the window from closing.
                    SoftKeyboard.Instance.Close();
                }
                catch (Exception ex)
                {
                    Loger.WriteErrorLog("关闭键盘出错。", ex);
                }

                // Runs at once when already on the UI thread; otherwise it is posted there.
                DispatcherHelper.CheckBeginInvokeOnUI(new System.Action(() =>
                {                 
                    PopWindowHelperNew.CloseLastWindow();
                }));
            }
        }   
        
        /// <summary>
        /// 销售当前是否正在执行退货和退单操作
        /// </summary>
        public bool Handling = false;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string HandleString = "当前正在执行操作，请稍后关闭";
    }
}
