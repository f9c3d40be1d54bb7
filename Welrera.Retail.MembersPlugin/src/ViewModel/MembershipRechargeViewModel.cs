/*
 * Loads a member's stored-value recharge screen. The constructor keeps the member, then runs Init
 * behind a loading indicator. Init marks the page as the stored-value kind, refreshes the member's
 * balance and related fields from the server, and turns on the WeChat and Alipay buttons only when
 * a matching face-to-face pay type exists.
 */
using System;
using System.Linq;
using Welrera.Retail.Common;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Common.Message;
using Welrera.Retail.MembersPlugin.Model;
using CustomerBiz = Welrera.Retail.MembersPlugin.Model.CustomerBiz;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    public class MembershipRechargeViewModel : MembershipRechargeManagerViewModel
    {
        #region  构造函数

        public MembershipRechargeViewModel()
        {

        }

        private CustomerEntity CurrentCus { get; set; }

        public MembershipRechargeViewModel(CustomerEntity entity, Action<bool> action)
            : base(entity, action)
        {
            // Init reads this member, so it must be set before the loading block runs.
            this.CurrentCus = entity;
            using (WelreraLoading loading = new WelreraLoading("正在获取会员储值信息"))
            {
                loading.Invoke(Init);
            }
        }

        private void Init()
        {
            PageFlag = "StoreValue";
            VipMemberSelected(CurrentCus);
            PTypeBiz ptyBiz = new PTypeBiz(current.CompanyID, current.AuthToken, null);
            var atypelist = ptyBiz.GetF2FPayEntities();
            // A pay button is enabled only when a face-to-face pay entry's TenantName equals the
            // configured WeChat or Alipay name; that entry's AtypeId is kept for the later
            // payment.
            var wechatatype = atypelist.FirstOrDefault(p => p.TenantName == AppWechatType);
            var aliatype = atypelist.FirstOrDefault(p => p.TenantName == AppAliPayType);

            if (wechatatype != null)
            {
                this.VisiWechat = true;
                this.ColorWechatStr = "#1F93E0";
                wechatAtypeId = wechatatype.AtypeId;
            }

            if (aliatype != null)
            {
                this.VisiAliPay = true;
                this.ColorAliStr = "#1F93E0";
                aliPayAtypeId = aliatype.AtypeId;
            }
        }


        private void VipMemberSelected(CustomerEntity selectMember, CustomerBiz cusBiz = null)
        {
            if (cusBiz == null)
            {
                cusBiz = new CustomerBiz();
            }
            //根据ID查询会员余额信息
            var TempVipInfo = cusBiz.GetEntityById(selectMember, false);
            if (TempVipInfo != null)
            {
                // The fresh values are written back onto the passed entity, so the caller's own
                // object changes too, and the balance shown on screen is formatted to two places.
                selectMember.Balance = TempVipInfo.Balance;
                MemberBlacne = StringUtils.GetDecimalFormat(selectMember.Balance, 2);
                selectMember.Points = TempVipInfo.Points;
                selectMember.Discount = TempVipInfo.Discount;
                selectMember.HasPassWord = TempVipInfo.HasPassWord;
            }
            else
            {
                TipMessageManager.ShowMessage("未获取到会员在线储值信息，请稍后重试！");
                // The failure path closes the window only when a callback was supplied;
                // CheckBeginInvokeOnUI runs the close at once on the UI thread and otherwise
                // queues it there.
                if (callback != null)
                {
                    callback(false);
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PopWindowHelperNew.CloseLastWindow();
                    });
                }
            }
        }
        #endregion
    }
}
