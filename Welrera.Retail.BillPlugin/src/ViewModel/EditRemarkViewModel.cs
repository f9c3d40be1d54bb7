/*
 * Edits a free-text remark in a pop-up. The confirm commands pass the trimmed remark, or an empty
 * string when it is null, to the OK action, and the cancel command runs the optional cancel
 * action. Either way, the most recently opened window is then closed through PopWindowHelperNew.
 */
using Welrera.Retail.Common.Helper;
using System;
using Welrera.Retail.Common.Controls.ViewModel;
using GalaSoft.MvvmLight.Command;
using System.Windows.Threading;
using Welrera.Retail.Common.Utils;
using System.Windows;
namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 修改备注输入
    /// </summary>
    public class EditRemarkViewModel : SelectorBaseViewModel
    {
        private Action<string> doOk;
        public EditRemarkViewModel(string initData, Action<string> OkAction, Action CancelAction)
        {
            this.Remark = initData;
            this.doOk = OkAction;
            this.DoCancel = new RelayCommand(() =>
            {
                if (CancelAction != null)
                    CancelAction();
                PopWindowHelperNew.CloseLastWindow();
            });
            // DoOk and EnterOk are separate command instances with identical behaviour, both built
            // by LoadOkAction.
            this.DoOk = this.LoadOkAction(); 
            this.EnterOk = this.LoadOkAction();
        }


        /// <summary>
        /// 备注
        /// </summary>
        private string remark;
        public string Remark
        {
            get { return remark; }
            set
            {
                remark = value;
                base.RaisePropertyChanged("Remark");
            }
        }

        public RelayCommand<object> DoOk { get; private set; }
        public RelayCommand DoCancel { get; private set; }
        public RelayCommand<object> EnterOk { get; private set; }

        private RelayCommand<object> LoadOkAction()
        {
            return new RelayCommand<object>((args) =>
            {
                if (this.doOk != null)
                {
                    if (this.Remark == null)
                        this.doOk("");
                    else
                        this.doOk(this.Remark.ToString().Trim());
                }
                // The window closes even when no OK action was supplied.
                PopWindowHelperNew.CloseLastWindow();
            });
        }
    }
}
