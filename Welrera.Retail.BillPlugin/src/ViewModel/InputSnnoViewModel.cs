/*
 * Backs a dialog that asks for a serial number for one goods line. OkCommand, which Enter also
 * runs, writes the trimmed Snno onto the PtypeShowEntity given at construction, hands that same
 * entity to the callback and closes. Closing instead passes null.
 */
using System;
using Welrera.Retail.Common.Controls.ViewModel;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Entity;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class InputSnnoViewModel : SelectorBaseViewModel
    {
        private string snno;
        private PtypeShowEntity ptypeShowEntity;
        private Action<PtypeShowEntity> callback;

        public Action BackAction;

        public InputSnnoViewModel(PtypeShowEntity pModel, Action<PtypeShowEntity> callback)
        {
            this.callback = callback;
            this.PtypeShowEntity = pModel;
            RegisterMVVMCommand();
        }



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

        public PtypeShowEntity PtypeShowEntity
        {
            get
            {
                return ptypeShowEntity;
            }

            set
            {
                ptypeShowEntity = value;
                RaisePropertyChanged("PtypeShowEntity");
            }
        }
        /// <summary>
        /// 回车确认
        /// </summary>
        public RelayCommand<object> EnterOkCommand { get; private set; }
        /// <summary>
        /// 确认
        /// </summary>
        public void OkCommand()
        {
            // The entity is changed in place before the callback. Blank or whitespace-only input
            // is stored as an empty string, and " SN01 " becomes "SN01".
            this.PtypeShowEntity.Snno = string.IsNullOrWhiteSpace(this.Snno) ? "" : this.Snno.Trim(); ;
            callback(this.PtypeShowEntity);
            DoClose();
        }
        /// <summary>
        /// 
        /// <remarks>
        /// 注册命令
        /// </remarks>
        /// </summary>
        private void RegisterMVVMCommand()
        {
            //关闭窗口
            this.CloseCommand = new RelayCommand<object>(args =>
            {
                // Null tells the caller the entry was cancelled.
                callback(null);
                DoClose();
            });
            // 回车
            EnterOkCommand = new RelayCommand<object>(arg =>
            {

                OkCommand();


            });
        }
    }
}
