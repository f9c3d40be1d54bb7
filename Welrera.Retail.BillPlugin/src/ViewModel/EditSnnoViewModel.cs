/*
 * Backs a serial-number dialog. Snno holds the bound text, and AddOk and AddCancel store the
 * caller's callbacks. DoOk, DoEnterOk and DoCancel each run the matching callback, if one is set,
 * and then close the topmost pop window. AddLoaded calls its action at once with this view model.
 */
using System;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Common.CommonEnums;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;


namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 
    /// <remarks>
    /// 选择序列号界面
    /// </remarks>
    /// </summary>
    public class EditSnnoViewModel : SelectorBaseViewModel
    {
        public RelayCommand<object> DoOk { get; private set; }

        public RelayCommand DoCancel { get; private set; }

        private Action<object> okAction;
        private Action cancelAction;

        public RelayCommand<object> DoEnterOk { get; private set; }

        private string snno;
        public string Snno
        {
            get
            {
                return snno;
            }
            set
            {

                snno = value;
                RaisePropertyChanged("Snno");
            }
        }


        /// <summary>
        /// 构造函数
        /// </summary>
        public EditSnnoViewModel()
        {
            // DoOk and DoEnterOk are separate command instances built by the same handler, so
            // Enter and the OK button act alike.
            DoCancel = DoCancelHandle();
            DoOk = DoOkHandle();
            DoEnterOk = DoOkHandle();
        }

        /// <summary>
        /// 界面加载时的回调
        /// </summary>
        public void AddLoaded(Action<object> loadedAction)
        {
            if (loadedAction != null)
                loadedAction(this);
        }

        public void AddOk(Action<object> okAction)
        {
            // A later call replaces the earlier callback; with null, the commands only close the
            // window.
            this.okAction = okAction;
        }

        public void AddCancel(Action cancelAction)
        {
            this.cancelAction = cancelAction;
        }

        private RelayCommand<object> DoOkHandle()
        {
            return new RelayCommand<object>(args =>
            {
                if (okAction != null)
                {
                    // The callback receives the view model itself, so it can read Snno.
                    okAction(this);
                }

                // The window closes whether or not a callback was set.
                PopWindowHelperNew.CloseLastWindow();
            });

        }

        private RelayCommand DoCancelHandle()
        {
            return new RelayCommand(() =>
            {
                if (cancelAction != null)
                    cancelAction();
                PopWindowHelperNew.CloseLastWindow();
            });
        }
    }
}
