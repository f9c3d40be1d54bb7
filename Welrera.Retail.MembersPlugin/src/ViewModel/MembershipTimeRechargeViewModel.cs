/*
 * Drives the count-card recharge screen, where a member buys a number of uses of one product.
 * Construction loads the member's remaining-use list and the available WeChat and Alipay pay types
 * behind a loading indicator, then wires the product picker command. Picking a product fills the
 * product, SKU, unit and store fields and shows remaining uses from the cached list. ReChargeToERP
 * sends those fields with the amount and count and keeps the returned order code and client id.
 * RollBackRecharge needs those two values to undo both the recharge and its receipt.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Print;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.MembersPlugin.View;
using Welrera.Retail.Services.Core.Biz;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welrera.Retail.MembersPlugin.ViewModel
{
    public class MembershipTimeRechargeViewModel : MembershipRechargeManagerViewModel
    {
        #region VMCOMMAND
        public RelayCommand<object> TimeSettlementCommand { get; set; }
        public RelayCommand<object> SelectPtypeCommand { get; set; }
        #endregion
        /// <summary>
        /// Product, SKU, unit and store of the chosen item stay empty or zero until OpenPtype sets
        /// them, and ReChargeToERP sends them as they are.
        /// </summary>
        string ptypeID = "";
        ulong Skuid = 0;
        ulong StoreId = 0;
        int Unit = 0;
        /// <summary>
        /// Filled from the recharge response and read by RollBackRecharge to name the order to
        /// undo.
        /// </summary>
        string clientId;
        string ordercode;
        /// <summary>
        /// Loaded once in Init; product selection searches this list and never refetches it.
        /// </summary>
        private List<VipNumbersInfo> VipNumbersInfoList = new List<VipNumbersInfo>();
        public MembershipTimeRechargeViewModel(CustomerEntity entity, Action<bool> action)
            : base(entity, action)
        {
            using (WelreraLoading loading = new WelreraLoading("正在获取会员次卡信息"))
            {
                loading.Invoke(Init);
            }
            RegisterMVVMCommand();
        }

        private void Init()
        {
            VipNumbersInfoList = ReadRemainderTime();//获取次卡列表
            PageFlag = "Time";
            //绑定支付宝微信
            PTypeBiz biz = new PTypeBiz(current.CompanyID, current.AuthToken, null);
            var atypelist = biz.GetF2FPayEntities();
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
        /// <summary>
        /// 读取次数余额
        /// </summary>
        public List<VipNumbersInfo> ReadRemainderTime()
        {
            GetTimeRechargePtypeBiz biz = new GetTimeRechargePtypeBiz(current.CompanyID, current.AuthToken);
            SyncFactory factory = new SyncFactory();
            // Empty ids go out as 0, and at construction ptypeID, Skuid and Unit still hold their
            // defaults, so product, SKU and unit are all sent as 0.
            biz.request = new GetVipMemberNumbersRequest()
            {
                VipCardId = Convert.ToUInt64(string.IsNullOrEmpty(CustomerID) ? "0" : CustomerID),
                Skuid = Skuid,
                Ptypeid = Convert.ToUInt64(string.IsNullOrEmpty(ptypeID) ? "0" : ptypeID),
                Unit = Unit
            };
            factory.SyncData(biz, true);
            var respone = biz.respone;
            // A missing response gives an empty list, so every later lookup falls back to showing
            // 0 remaining.
            if (respone == null)
            {
                return new List<VipNumbersInfo>();
            }
            return respone.VipNumInfo;
        }

        private void RegisterMVVMCommand()
        {
            SelectPtypeCommand = new RelayCommand<object>((args) =>
            {
                OpenPtype("");
            });
        }

        private void OpenPtype(string filter)
        {
            PtypeSelectorNew selectView = new PtypeSelectorNew(filter, (arg) =>
            {
                if (arg != null)
                {
                    // The shown name is the full name plus each non-empty property and the unit,
                    // joined by commas: FullName Tea, Prop1Name Large and Unit1 cup give
                    // Tea,Large,cup.
                    StringBuilder filterText = new StringBuilder();
                    filterText.Append(arg.FullName);
                    if (!string.IsNullOrEmpty(arg.Prop1Name))
                        filterText.Append("," + arg.Prop1Name);
                    if (!string.IsNullOrEmpty(arg.Prop2Name))
                        filterText.Append("," + arg.Prop2Name);
                    if (!string.IsNullOrEmpty(arg.Prop3Name))
                        filterText.Append("," + arg.Prop3Name);
                    if (!string.IsNullOrEmpty(arg.Unit1))
                        filterText.Append("," + arg.Unit1);

                    PtypeName = filterText.ToString();
                    ptypeID = arg.Id;
                    Skuid = Convert.ToUInt64(arg.SkuId);
                    StoreId = Convert.ToUInt64(current.StoreID);
                    Unit = arg.Unit;
                    // The remaining count comes from matching product id, SKU id and unit against
                    // the cached list; with no match it shows 0.
                    var result = VipNumbersInfoList.Where(x => x.PTypeId == Convert.ToUInt64(arg.Id) && x.SkuId == Convert.ToUInt64(arg.SkuId) && x.Unit == arg.Unit).FirstOrDefault();
                    if (result != null)
                        RemainderTime = result.NowNumbers.ToString();
                    else
                        RemainderTime = "0";
                }

            });
            // Opens the picker as a 780 by 500 popup and returns focus to the textbox when it
            // closes.
            PopWindowHelperNew.PopWindow(selectView, 780, 500, "商品选择", (arg) =>
            {
                textbox.Focus();
            });
        }

        public override bool ReChargeToERP(OrderPayEntity payentity = null)
        {
            CustomerTimeRechargeBiz cbiz = new CustomerTimeRechargeBiz(current.CompanyID, current.AuthToken);
            SyncFactory factory = new SyncFactory();
            bool isThirdPay = false;

            // A payment entity marks a third-party payment: its account type replaces the current
            // AtypeId and IsThirdPay is set; without one the existing AtypeId is sent.
            if (payentity != null)
            {
                AtypeId = Convert.ToUInt64(payentity.AtypeId);
                isThirdPay = true;
            }

            cbiz.request = new VipMemberRechargeNumberRequest()
            {
                AtypeId = AtypeId,
                OpName = current.UserName,
                Ptypeid = Convert.ToUInt64(ptypeID),
                RechargeComment = "会员次卡充值",
                RechargeNumber = Convert.ToInt32(RechargeNumber),
                RechargeTotal = Convert.ToDecimal(RechargeAmount),
                Skuid = Skuid,
                StoreId = StoreId,
                Unit = Unit,
                VipMemberId = Convert.ToUInt64(VipMemberId),
                VipCardExtId = Convert.ToUInt64(CustomerID),
                WorkShiftId = Convert.ToUInt64(current.WorkId),
                IsThirdPay = isThirdPay
            };
            var result = factory.SyncData(cbiz, true);
            var respone = cbiz.respone;
            // The order code and client id are updated only when a response came back; otherwise
            // they keep whatever an earlier call left.
            if (respone != null)
            {
                ordercode = respone.Ordercode;
                clientId = respone.ClientId;
            }
            // Any server message becomes ReasonMessage with a failure prefix, whether or not the
            // success flag is set.
            if (result != null && !string.IsNullOrEmpty(result.ResMessage))
                ReasonMessage = "接口访问失败:" + result.ResMessage;
            return result.IsSuccessed;
        }


        /// <summary>
        /// Count-card recharge changes no stored balance here, so this step reports success without
        /// any call.
        /// </summary>
        public override bool UpdateCustomerBalance()
        {
            return true;
        }
        public override void PrintSmallTicket(string payname)
        {
            // The printed remaining uses are the count before recharge plus the count bought, e.g.
            // RemainderTime 3 and RechargeNumber 5 print 8; both strings must parse as integers.
            PrintRechargeModel printModel = new PrintRechargeModel()
            {
                GiveMoney = Convert.ToDecimal(this.GiftAmount),
                Balance = MemberBlacne,
                RechargeTime = RechargeNumber,
                RechargePtype = PtypeName,
                UserCode = this.MemberCard,
                UserName = this.MemberName,
                StoreName = current.StoreName,
                ReciveAccount = this.CollectionAccount,
                RechargeMoney = Convert.ToDecimal(this.RechargeAmount),
                ETypeName = current.UserName,
                SurplusTime = Convert.ToInt32(RemainderTime) + Convert.ToInt32(RechargeNumber),
                RechargeAfterMoney = MemberBlacne+Convert.ToDecimal(this.RechargeAmount)
            };
            // A non-empty pay name replaces the collection account shown on the ticket.
            if (!string.IsNullOrEmpty(payname))
                printModel.ReciveAccount = payname;
            BillPrint print = new BillPrint();
            // The report data is loaded first, then the same named report is printed.
            print.UpdatePosData(print.GetRechargeDataJson(PrintParameters.PrintTimeRechargeReportName, printModel));
            print.Print(PrintParameters.PrintTimeRechargeReportName);
        }

        /// <summary>
        /// Undoes the last recharge with two calls in order: first the recharge itself by client
        /// id, order code and card, then the receipt whose voucher code is the client id read as a
        /// number. Each failure only shows a message asking for manual handling, and the method
        /// returns true whatever the outcome.
        /// </summary>
        public override bool RollBackRecharge(OrderPayEntity ope)
        {
            //撤销Erp充值
            SyncFactory factory = new SyncFactory(current.CompanyID,current.AuthToken);
            RollBackRechargeBiz rrr = new RollBackRechargeBiz(current.CompanyID, current.AuthToken, (arg) =>
            {
                if (!arg.Response.IsSuccess)
                    TipMessageManager.ShowMessage("撤销充值失败,请手动处理此会员账户余额");
            });
            rrr.request = new RollBackRechargeRequest()
            {
                ClientId = clientId,
                ClientOrderCode = ordercode,
                CardExtId = Convert.ToUInt64(CustomerID)
            };
            RollBackReceiptBiz rbr = new RollBackReceiptBiz(current.CompanyID, current.AuthToken, (arg) =>
            {
                if (!arg.Response.IsSuccess)
                    TipMessageManager.ShowMessage("撤销充值失败,请手动处理此会员账户余额");
            });
            rbr.request = new RollBackReceiptRequest()
            {
                VchCode = Convert.ToUInt64(clientId)
            };
            factory.SyncData(rrr, true);
            factory.SyncData(rbr, true);
            return true;
        }
    }
}
