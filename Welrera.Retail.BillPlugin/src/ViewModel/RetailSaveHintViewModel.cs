/*
 * Runs a settlement dialog for a bill. The constructor takes any member points deduction off the
 * settle total, fixes Receivable, and builds one payment row per payment type, filling the cash
 * row (or else the first row) with the full amount. Save checks the entered amounts, copies the
 * non-zero rows onto the order and passes the change to DoSave. AliPay and WechatPay instead open
 * a face-to-face pay page, whose callback ThirdPaid records one full-amount row and calls DoSave.
 * DoSave stores the bill, prints, opens the cash box, closes the dialog and reports the result
 * through the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using GalaSoft.MvvmLight.Command;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.CommonPage.Page;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Impl.Query;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    /// <summary>
    /// 单据结算：录入各支付方式金额，保存单据，打印小票并打开钱箱
    /// </summary>
    public class RetailSaveHintViewModel : SelectorBaseViewModel
    {
        private const string VipCardPayName = "会员储值";
        private OrderShowEntity order;
        private Action<bool, decimal, decimal> callback;
        private string orderId;
        private CustomerEntity vip;
        private OrderBillEntity oldOrder;
        /// <summary>
        /// Read once from the current user when the view model is built; every business object
        /// created here is scoped to this company.
        /// </summary>
        private string companyId = CurrentAuthHelper.CurrentUser.CompanyID;
        private string payPassword;

        /// <param name="order">待结算的单据</param>
        /// <param name="callback">结算结束：是否成功、应收、找零</param>
        /// <param name="orderId">取单时的原单据主键</param>
        /// <param name="canUseBalance">是否可用会员储值</param>
        /// <param name="vip">会员，可为 null</param>
        /// <param name="oldOrder">退货的原单</param>
        /// <param name="canEnable">是否可修改支付金额</param>
        /// <param name="pointRules">会员积分规则</param>
        public RetailSaveHintViewModel(OrderShowEntity order, Action<bool, decimal, decimal> callback, string orderId, bool canUseBalance,
            CustomerEntity vip, OrderBillEntity oldOrder, bool canEnable, object pointRules = null)
        {
            this.order = order;
            this.callback = callback;
            this.orderId = orderId;
            this.vip = vip;
            this.oldOrder = oldOrder;
            CanEnable = canEnable;
            // 会员积分抵扣（零售单）：每 UsedIntegralTotal 积分抵 DeductionTotal 元，按会员积分可抵的整份数，不超过应收
            var rules = pointRules as WelreraResult<GetMemberPointsPulesResponse>;
            var rule = rules == null ? null : rules.Response;
            if (vip != null && order.OrderType == (int)VchTypes.RetailBill && rule != null && rule.Valid && rule.UsedIntegralTotal > 0 && rule.DeductionTotal > 0)
            {
                // The number of whole units is limited by both the member's points and the amount
                // due. Example: 250 points, 100 points per unit, settle total 7.5 and 2 per unit
                // gives Floor(Min(2.5, 3.75)) = 2, so 200 points buy 4 off and the settle total
                // becomes 3.5; the passed order itself is changed.
                decimal times = Math.Floor(Math.Min(vip.Points / rule.UsedIntegralTotal, order.SettleTotal / rule.DeductionTotal));
                order.IntegralExchange = times * rule.UsedIntegralTotal;
                order.IntegralAmount = times * rule.DeductionTotal;
                order.SettleTotal -= order.IntegralAmount;
            }
            // The sign is dropped, so a settle total of -30 gives a receivable of 30.
            Receivable = Math.Abs(order.SettleTotal);
            var ptypeBiz = new PtypeBiz(companyId);
            // A null result from GetPayments counts as no payment types, and ToList gives a list
            // that can take the member balance row.
            var payments = (ptypeBiz.GetPayments("") ?? new List<PaymentShowEntity>()).ToList();
            // 会员储值 is left out of the payment list; a member who may pay from the balance gets it here.
            var vipCardPay = vip != null && canUseBalance ? ptypeBiz.GetPaymentByName(VipCardPayName) : null;
            if (vipCardPay != null)
            {
                payments.Add(vipCardPay);
            }
            PaymentList = payments
                .Select(p => new OrderPaymentsEntity { PaymentTypeID = p.ID, FullName = p.FullName, CompanyID = companyId })
                .ToList();
            // If there are no payment types, no row is pre-filled and Save reports an insufficient
            // amount for any positive receivable.
            var first = PaymentList.FirstOrDefault(p => p.FullName == "现金") ?? PaymentList.FirstOrDefault();
            if (first != null)
            {
                first.Total = Receivable;
            }
            SaveCommand = new RelayCommand<object>(args => Save());
            AliPayCommand = new RelayCommand<object>(args => AliPay(false));
            WechatPayCommand = new RelayCommand<object>(args => WechatPay(false));
            CloseCommand = new RelayCommand<object>(args =>
            {
                // Closing without paying reports failure together with the receivable and zero
                // change.
                this.callback?.Invoke(false, Receivable, 0);
                DoClose();
            });
        }

        #region 绑定
        public RelayCommand<object> SaveCommand { get; private set; }
        public RelayCommand<object> AliPayCommand { get; private set; }
        public RelayCommand<object> WechatPayCommand { get; private set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal Receivable { get; private set; }

        /// <summary>
        /// 各支付方式及金额
        /// </summary>
        public IList<OrderPaymentsEntity> PaymentList { get; private set; }

        /// <summary>
        /// 是否可修改支付金额
        /// </summary>
        public bool CanEnable { get; private set; }

        /// <summary>
        /// 会员支付密码，使用会员储值时校验
        /// </summary>
        public string PayPassword { get { return payPassword; } set { payPassword = value; RaisePropertyChanged("PayPassword"); } }
        #endregion

        /// <summary>
        /// 支付宝付款，useScanCode 为 true 时使用开单时扫入的付款码
        /// </summary>
        public void AliPay(bool useScanCode)
        {
            ThirdPay("支付宝支付", "alipay", useScanCode);
        }

        /// <summary>
        /// 微信付款，useScanCode 为 true 时使用开单时扫入的付款码
        /// </summary>
        public void WechatPay(bool useScanCode)
        {
            ThirdPay("微信支付", "weixinpay", useScanCode);
        }

        /// <summary>
        /// 会员次卡消费：先向服务器结算次数，成功后保存本地单据
        /// </summary>
        public bool SaveCardSettle(VipMemberSettleNumbersRequest request)
        {
            var response = new VipCardSettleSave().Excute(request, false);
            if (response == null || !response.isSuccess)
            {
                TipMessageManager.ShowMessage(response == null || string.IsNullOrEmpty(response.Message) ? "次卡结算失败，请检查网络" : response.Message);
                return false;
            }
            // The local save gets no original order and no change, and unlike DoSave it neither
            // prints nor closes the dialog.
            return new OrderBiz(companyId).SaveBill(order, orderId, vip == null ? string.Empty : vip.CustomerID);
        }

        private void ThirdPay(string payName, string tenantName, bool useScanCode)
        {
            // Uses the first face-to-face account whose tenant matches; without one, a message is
            // shown and no pay page opens.
            var account = new PtypeBiz(companyId).GetF2FPayEntities().FirstOrDefault(p => p.TenantName == tenantName);
            if (account == null)
            {
                TipMessageManager.ShowMessage("未绑定" + payName + "账户，请同步数据");
                return;
            }
            var user = CurrentAuthHelper.CurrentUser;
            var payEntity = new OrderPayEntity
            {
                OutTradeNo = order.ID,
                TotalAmount = Receivable.ToString("0.00"),
                Title = user.StoreName,
                Body = user.StoreName,
                StoreId = user.StoreID,
                TerminalId = user.PosID,
                OperatorId = user.UserID,
                AtypeId = account.AtypeId
            };
            // The bound commands pass false, so only a direct call with true hands over the code
            // scanned at billing; the page reports its outcome through ThirdPaid.
            var page = new AliAndWechatPay(payName, payEntity, useScanCode ? order.PayCode : string.Empty, true, paid => ThirdPaid(paid, payName, account.AtypeId));
            PopWindowHelperNew.PopWindow(page, 500, 400, payName);
        }

        /// <summary>
        /// 当面付结束：paid 为 null 表示未支付（取消），不保存；否则按该支付方式全额保存
        /// </summary>
        private void ThirdPaid(OrderPayEntity paid, string payName, string atypeId)
        {
            if (paid == null)
            {
                return;
            }
            // Replaces any previous payment rows with a single row for the whole receivable,
            // ignoring amounts typed into PaymentList, and saves with no change.
            order.OrderPayments = new List<OrderPaymentsEntity>
            {
                new OrderPaymentsEntity { Id = Cuid.NewCuid(), OrderId = order.ID, CompanyID = companyId, PaymentTypeID = atypeId, FullName = payName, Total = Receivable }
            };
            DoSave(0);
        }

        /// <summary>
        /// 校验金额：实收不少于应收，找零只能从现金中找
        /// </summary>
        private void Save()
        {
            // Example: receivable 87 with 100 typed into cash gives change 13, which the cash row
            // covers; the saved cash row and CashTotal are then 87.
            decimal paid = PaymentList.Sum(p => p.Total);
            if (paid < Receivable)
            {
                TipMessageManager.ShowMessage("实收金额不足");
                return;
            }
            decimal change = paid - Receivable;
            var cash = PaymentList.FirstOrDefault(p => p.FullName == "现金");
            // Change must come out of the cash row alone, so paying 100 by card against 87 is
            // rejected even though the total is enough.
            if (change > 0 && (cash == null || cash.Total < change))
            {
                TipMessageManager.ShowMessage("只有现金可以找零");
                return;
            }
            var vipCard = PaymentList.FirstOrDefault(p => p.FullName == VipCardPayName && p.Total > 0);
            // 退货退回储值时不校验余额和密码
            if (vipCard != null && !order.IsRefund)
            {
                // The balance is checked and then the pay password is verified, with the server
                // connection state passed along; a null or failed check stops the save.
                if (vipCard.Total > vip.Balance)
                {
                    TipMessageManager.ShowMessage("会员储值余额不足");
                    return;
                }
                var check = new VipMemberBusiness().VipAuthenticationCipher(ClientUtils.ServerConnected(), vip, PayPassword);
                if (check == null || !check.CheckResult)
                {
                    TipMessageManager.ShowMessage("会员支付密码错误或会员中心未连接");
                    return;
                }
            }
            if (vipCard != null)
            {
                // Recorded for refunds as well, where neither balance nor password was checked.
                order.VipcardAmount = vipCard.Total;
            }
            if (cash != null)
            {
                // Cash net of change, matching the cash row saved below.
                order.CashTotal = cash.Total - change;
            }
            // 保存的是各支付行的副本（现金扣除找零），保存失败时录入的实收不变，重试仍按原实收找零
            order.OrderPayments = PaymentList.Where(p => p.Total != 0)
                .Select(p => new OrderPaymentsEntity { Id = Cuid.NewCuid(), OrderId = order.ID, CompanyID = p.CompanyID, PaymentTypeID = p.PaymentTypeID, FullName = p.FullName, Total = p == cash ? p.Total - change : p.Total })
                .ToList();
            DoSave(change);
        }

        /// <summary>
        /// 保存单据；成功后打印、开钱箱并通知调用方
        /// </summary>
        private void DoSave(decimal change)
        {
            order.ChangeMoney = change;
            // On failure the dialog stays open and the callback is not called, so the user can
            // correct the amounts and save again.
            if (!new OrderBiz(companyId).SaveBill(order, orderId, vip == null ? string.Empty : vip.CustomerID, oldOrder))
            {
                TipMessageManager.ShowMessage("保存失败，请重试");
                return;
            }
            PrintBusiness.Instance.PrintLastOrder((VchTypes)order.OrderType);
            // The cash box is opened on its own thread, so closing the dialog and notifying the
            // caller go ahead without it.
            new Thread(new BillPrint().OpenCashBox).Start();
            DoClose();
            // Success reports the receivable and the change given, after the dialog has been
            // closed.
            callback?.Invoke(true, Receivable, change);
        }
    }
}
