/*
 * Holds the current member for the bill and raises property-change notifications for it. It also
 * runs two member flows. NumberCardConsume requires a server connection and opens the count-card
 * consumption window. If the current member has no CustomerID, a member selector window opens
 * first, and the chosen member is reloaded to pick up HasPassWord. VipAuthenticationCipher sends
 * the card ID and pay password to the member center through the shared SyncFactory. It returns the
 * response, or null when the member center is not connected.
 */
using System;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Business;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Helper;
using System.Windows;
using Welrera.Retail.Common;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.BillPlugin.Model;
using GalaSoft.MvvmLight;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using CommonEnums = Welrera.Retail.Common.CommonEnums;
using CustomerBiz = Welrera.Retail.BillPlugin.Model.CustomerBiz;

namespace Welrera.Retail.BillPlugin.Bussiness
{
    /// <summary>
    /// 会员业务类
    /// </summary>
    public class VipMemberBusiness : ViewModelBase
    {
        #region 私有

        private CustomerEntity vipMemberEntity;
        /// <summary>
        /// 会员实体
        /// </summary>
        public CustomerEntity VipMemberEntity
        {
            get { return vipMemberEntity; }
            // Setting this property raises PropertyChanged so bound views refresh.
            set { vipMemberEntity = value; RaisePropertyChanged(() => VipMemberEntity); }
        }

        private String vipMemberStr;
        /// <summary>
        /// 会员文本
        /// </summary>
        public String VipMemberStr
        {
            get { return vipMemberStr; }
            set { vipMemberStr = value; RaisePropertyChanged(() => VipMemberStr); }
        }


        /// <summary>
        /// This factory runs the synchronous pay-password request in VipAuthenticationCipher.
        /// </summary>
        public SyncFactory factory = new SyncFactory();

        /// <summary>
        /// 是否会员价
        /// </summary>
        public bool IsVipPrice = false;
        /// <summary>
        /// 会员价类型
        /// </summary>
        public String VipPriceType;

        #endregion

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public VipMemberBusiness()
        { }

        /// <summary>
        /// 带会员构造函数
        /// </summary>
        /// <param name="vipMemberEntity">会员实体</param>
        public VipMemberBusiness(CustomerEntity vipMemberEntity)
        {
            // The value is set through the property so the change notification fires. IsVipPrice
            // is reset to false.
            this.VipMemberEntity = vipMemberEntity;
            this.IsVipPrice = false;
        }

        /// <summary>
        /// 次卡消费
        /// </summary>
        public void NumberCardConsume()
        {
            // Offline, only a tip is shown and no window opens.
            if (!ClientUtils.ServerConnected())
            {
                TipMessageManager.ShowMessage("离线不能使用会员次卡功能！");
                return;
            }

            // VipMemberEntity must be set here, because the default constructor leaves it null and
            // CustomerID is read from it directly.
            CustomerEntity vipMenber = this.VipMemberEntity;

            if (String.IsNullOrEmpty(vipMenber.CustomerID))
            {

                // The selector's callback gets null when no member is chosen, in which case the
                // consumption window is not opened.
                var uc = new UserSelectorNew(vip =>
                    {
                        if (vip != null)
                        {
                            CustomerBiz biz = new CustomerBiz();
                            // The member is reloaded by VipMemberId and CustomerID so HasPassWord
                            // is copied onto the selected entity before the consumption window
                            // uses it.
                            var vipInfo = biz.GetEntityById(vip.VipMemberId, false, vip.CustomerID);

                            if (vipInfo != null)
                            {
                                vip.HasPassWord = vipInfo.HasPassWord;
                            }
                            // If the consumption window reports needprint, the last retail bill is
                            // printed.
                            PopWindowHelperNew.PopWindow(new NumberCardConsume(vip, needprint =>
                            {
                                if (needprint)
                                {
                                    PrintBusiness.Instance.PrintLastOrder(VchTypes.RetailBill);
                                }
                            }), 720, 450, "会员次卡消费",
                            back =>
                            {
                                // Closing the window sends a message that returns focus to the
                                // main page's barcode box.
                                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("setfocus", CommonEnums.MessengerEnum.SetFocusMainPageBarCode);
                            });
                        }
                    });

                // The selector opens at 700×420 and also returns focus to the barcode box when it
                // closes.
                PopWindowHelperNew.PopWindow(uc, 700, 420, "会员选择", arg =>
                {
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("setfocus", CommonEnums.MessengerEnum.SetFocusMainPageBarCode);
                });
            }
            else
            {
                // A member who already has a CustomerID goes straight to the same 720×450
                // consumption window.
                PopWindowHelperNew.PopWindow(new NumberCardConsume(vipMenber, needprint =>
                {
                    if (needprint)
                    {
                        PrintBusiness.Instance.PrintLastOrder(VchTypes.RetailBill);
                    }
                }), 720, 450, "会员次卡消费",
                back =>
                {
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Send("setfocus", CommonEnums.MessengerEnum.SetFocusMainPageBarCode);
                });
            }
        }

        #region  会员交易鉴权

        /// <summary>
        /// 会员交易鉴权
        /// </summary>
        /// <param name="isVipCenterConnected">是否连接会员中心</param>
        /// <param name="arg">会员消息</param>
        /// <param name="PayPassWord">密码</param>
        public VipMemberPayPassWordResponse VipAuthenticationCipher(bool isVipCenterConnected, CustomerEntity arg, string PayPassWord)
        {

            VipMemberPaypassBiz paypassBiz = null;
            // With no member center connection, no request is sent and the method returns null.
            if (isVipCenterConnected)
            {
                var user = CurrentAuthHelper.CurrentUser;
                VipMemberPayPassWordRequest request = new VipMemberPayPassWordRequest();
                request.PayPassWord = PayPassWord;
                // CustomerID becomes the numeric card ID, so a non-numeric ID throws
                // FormatException.
                request.VipCardID = Convert.ToUInt64(arg.CustomerID);
                paypassBiz = new VipMemberPaypassBiz(user.CompanyID, user.AuthToken, request);
                // The response is read right after SyncData returns, using the current user's
                // company and token.
                factory.SyncData(paypassBiz, true);
            }

            return paypassBiz == null ? null : paypassBiz.response;
        }
        #endregion


    }
}
