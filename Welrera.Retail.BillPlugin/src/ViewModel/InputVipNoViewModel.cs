/*
 * Backs a dialog that finds a member by the entered number and returns it to the caller.
 * OkCommand, which Enter also runs, looks the text up with GetEntityByPhone for the current user's
 * company. On a miss it shows a tip and leaves the dialog open; on a hit it passes the customer to
 * the callback and closes. Closing instead passes null.
 */
using Welrera.Retail.BillPlugin.DB;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using GalaSoft.MvvmLight.Command;
using System;
using System.Runtime.InteropServices.ComTypes;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class InputVipNoViewModel : SelectorBaseViewModel
    {
        private string vipNo;
        private Action<CustomerEntity> callback;
        public Action BackAction;
        public InputVipNoViewModel(Action<CustomerEntity> callback)
        {
            this.callback = callback;
            RegisterMVVMCommand();
        }


        public string VipNo
        {
            get
            {
                return vipNo;
            }

            set
            {
                vipNo = value;
                RaisePropertyChanged("VipNo");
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
            CustomerDB db = new CustomerDB();
            // VipNo is passed as typed, without trimming.
            CustomerEntity entity = db.GetEntityByPhone(CurrentAuthHelper.CurrentUser.CompanyID, VipNo);
            if (entity == null)
            {
                // The dialog stays open so the number can be corrected; the callback is not
                // called.
                TipMessageManager.ShowMessage("未找到会员，请确认卡号");
                return;
            }
            callback(entity);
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
                // Closing reports null, so the caller can tell a cancel from a found member.
                callback(null);
                DoClose();
            });
            //回车
            EnterOkCommand = new RelayCommand<object>(arg =>
            {

                OkCommand();


            });
        }
    }
}
