/*
 * Adapts the inherited sale screen so that an order can be settled only through one of two
 * third-party payment modes. Before settling, it checks that promotion giveaways come in the right
 * quantity. It then builds a RetailSaveHintViewModel around orderModel and the current member, and
 * starts the payment named by orderModel.ThirdPayType. After a save, saveOver clears the page,
 * shows the last order's receivable, paid and change amounts, and returns focus. It also adds
 * commands to clear the product search text and to look up a member through a pop-up.
 */
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Common.Controls.ViewModel;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Promo;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public class SelfSaleViewModel : MainViewModel
    {
        public RelayCommand<object> ClearTextCommand { get; set; }
        public RelayCommand<object> SearchVipCommand { get; set; }
        public SelfSaleViewModel()
            : base()
        {
            RegistCommand();
        }

        /// <summary>
        /// 打开保存提示窗口
        /// </summary>
        protected override void OpenRetailHintPage()
        {
            // acList keeps lines that carry a promotion voucher code or are not giveaways, so a
            // giveaway without a promotion code is left out of the quantity check.
            IPromoResult promoResult = PromoResultFac.CreatePromoResult(PromoResultType.Giveaway);
            List<PtypeShowEntity> acList = PTypeModelList.Where(a => !string.IsNullOrEmpty(a.PromoVchCode) || !a.IsGiveaway).ToList();
            bool bresult = promoResult.ChcekGiveaway(acList);
            if (!bresult)
            {
                TipMessageManager.ShowMessage("促销匹配了不正确数量的赠品,不能结算.");
                return;
            }
            // saveOver is passed as the completion handler that runs once payment ends.
            RetailSaveHintViewModel viewModel = new RetailSaveHintViewModel(orderModel, saveOver, String.Empty
                    , false
                    , VipMemberBusiness.VipMemberEntity,null,true);
            // ThirdPayType 1 starts Alipay and 2 starts WeChat Pay; any other value only shows a
            // tip, and nothing is settled.
            if (orderModel.ThirdPayType == 1)
            {
                viewModel.AliPay(true);
            }
            else if(orderModel.ThirdPayType == 2)
            {
                viewModel.WechatPay(true);
            }
            else
            {
                TipMessageManager.ShowMessage("请使用微信或者支付宝支付，谢谢合作！");
            }
        }

        /// <summary>
        /// 保存后的处理
        /// </summary>
        private void saveOver(bool arg, decimal MountReceivable, decimal GiveChange)
        {
            if (arg)
            {
                ClearPage(false);
                SettlementMountReceivable = MountReceivable.ToString();
                // The paid amount is rebuilt as receivable plus change: a receivable of 18.50 with
                // 1.50 change shows 20.00.
                PaidInAmount = (MountReceivable + GiveChange).ToString();
                this.GiveChange = GiveChange.ToString();
                GiveChangeText = " 找零:";
                PaidInAmountText = " 实收金额：";
                SettlementMountReceivableText = "上单结算--应收金额：";
                CustomerScrenViewModel viewModel = CustomerScren.viewModel;
                // With no customer-screen view model it returns early and also skips the focus
                // step below.
                if (viewModel == null)
                    return;
                viewModel.VisiHintStr = Visibility.Visible;
            }
            // Runs after both success and failure unless the early return was taken: focus goes to
            // the product box when CanEnable, otherwise to the save button.
            if(CanEnable)
                txtPtypeBox.Focus();
            else
            {
                btnSaveHint.Focus();
            }
        }

        /// <summary>
        /// 注册命令
        /// </summary>
        private void RegistCommand()
        {
            ClearTextCommand = new RelayCommand<object>((args) =>
            {
                // Clears only the search text; the product list is left as is.
                PtypeStr = string.Empty;
            });
            SearchVipCommand = new RelayCommand<object>((args) =>
            {
                //搜索会员
                InputVipNo viptype = new InputVipNo((arg) =>
                {
                    //点击事件
                    if (arg != null)
                    {
                        // A non-null result becomes the selected member and focus goes back to the
                        // product box; a null result does nothing.
                        VipMemberSelected(arg, null);
                        txtPtypeBox.Focus();
                    }
                });
                PopWindowHelperNew.PopWindow(viptype, 520, 200, "请输入序列号", (arg) =>
                {
                    //关闭父窗口
                    if (!arg)
                    {
                        txtPtypeBox.Focus();
                    }
                });
            });
        }
    }
}
