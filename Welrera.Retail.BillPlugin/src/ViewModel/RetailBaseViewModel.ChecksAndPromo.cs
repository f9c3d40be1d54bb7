/*
 * Holds the checkout checks and promotion handling for the retail order view model; the members
 * share its order state, chiefly PTypeModelList, orderType, IsGetBill and the current member. The
 * checks report a problem in one of two ways: by returning a message, or by showing a tip and
 * returning false. The promotion pass first lets combo executors work on candidate lines, then
 * runs rule promotions on the eligible lines, then rebuilds PTypeModelList, merges it, recomputes
 * totals and renumbers indexes. The promo-stacking window and the calculator popup write their
 * results back through callbacks that update the same list and totals.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Welrera.Retail.BillPlugin.Bussiness;
using Welrera.Retail.BillPlugin.Model;
using Welrera.Retail.BillPlugin.View;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Controls;
using CalcAppNew = Welrera.Retail.Common.Controls.CalcAppNew;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Combo;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.ErpPromo;
using Welrera.Retail.ErpPromo.Entity;
using Welrera.Retail.Services.Core.Utils;
using System.Collections.Generic;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Welrera.Retail.Entity.ErpPromo;
using System;
using Welrera.Retail.BillPlugin.ViewModel.OrderQueryViewModel;
using System.Data;
using System.Net.Sockets;
using CentralApiSdk.Util;
using ComPos;

namespace Welrera.Retail.BillPlugin.ViewModel
{
    public partial class RetailBaseViewModel : PtypeShowViewModelBase
    {
        #region old


        /// <summary>
        /// 验证商品价格，售价不能小于最低售价
        /// </summary>
        /// <returns></returns>
        private string CheckPrice()
        {
            // Return bills skip the minimum-price check entirely; an empty string means no error.
            if (orderModel.OrderType == (int)VchTypes.RetailBackBill)
            {
                return string.Empty;
            }

            // Products for all non-returned lines are loaded in one batch and then matched line by
            // line, so there is one query instead of one per line.
            var ptypeIds = orderModel.OrderDetails.Where(x => !x.IsBack).Select(x => x.PTypeID).ToList();
            var ptypes = new PtypeBiz(companyId).GetPTypeModelByIds(ptypeIds);

            foreach (var item in orderModel.OrderDetails.Where(x => !x.IsBack))
            {
                //判断价格是否小于最低售价
                var ptype = ptypes.Where(p => p.Id == item.PTypeID && p.SkuId == item.SkuID && p.Unit == item.Unit && !p.IsSelected).FirstOrDefault();
                // A line is skipped when no product record matches its id, SKU and unit with
                // IsSelected false, or when the product is a combo.
                if (ptype == null || ptype.IsCombos) continue;
                // Unit price is derived as Total / AssQty. For example, Total 18 and AssQty 2 give
                // 9, which fails when MinPrice is 10. Gift lines are exempt unless the matched
                // product carries a PromoVchCode.
                if (item.Total / item.AssQty < ptype.MinPrice && (!item.IsGift || !string.IsNullOrEmpty(ptype.PromoVchCode)))
                {
                    // The first offending line ends the loop, and the caller receives the message
                    // to display.
                    return $"商品【{ptype.FullName}】的价格小于最低售价【{ptype.MinPrice}】，请修改价格或折扣";
                }
            }
            // An empty string signals that every checked line passed.
            return string.Empty;
        }

        /// <summary>
        /// A member with no store list (null or empty) may buy at any store; otherwise the current
        /// user's StoreID must appear in that list.
        /// </summary>
        private bool CheckVipStore()
        {
            var storeIds = new CustomerBiz().GetVipStoreIds(VipMemberBusiness.VipMemberEntity.ID);
            if (storeIds == null || storeIds.Count() == 0)
            {
                return true;
            }

            if (storeIds.Contains(CurrentAuthHelper.CurrentUser.StoreID))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 验证序列号
        /// </summary>
        /// <returns></returns>
        private bool CheckSnno()
        {
            // With serial numbers disabled, every check is skipped and settlement is allowed.
            if (!SysConfigManager.IsSerialNoEnabled()) return true;
            //验证是否重复
            var repeat = PTypeModelList.GroupBy(a => a.Snno).Where(a => !string.IsNullOrWhiteSpace(a.Key) && a.Count() > 1);
            // Lines are grouped by Snno and blank keys are ignored, so several lines without a
            // serial never count as duplicates. Two lines both holding "A1" fail here.
            if (repeat != null && repeat.Any())
            {
                TipMessageManager.ShowMessage("录入的商品序列号重复，不能结算。");
                return false;
            }
            // The remaining checks need the server. When it is unreachable, only the duplicate
            // check above has run and the method returns true.
            if (ClientUtils.ServerConnected())
            {
                //验证是否允许同时录入多种类型的序列号
                if (IsHasSamePtype())
                {
                    TipMessageManager.ShowMessage("主序列号和辅助序列号不能同时进行结算。");
                    return false;
                }
                //是否允许出库时序列号不存在
                var sysConfig = SysConfigManager.GetSysConfigByName("IsStrictSerialNo", CurrentAuthHelper.CurrentUser.CompanyID);
                // Strict mode applies only when config IsStrictSerialNo holds exactly "1". In this
                // mode every serial-enabled line must carry a serial.
                if (sysConfig != null && !string.IsNullOrWhiteSpace(sysConfig.ConfigValue) && sysConfig.ConfigValue.ToString() == "1")
                {
                    var enableList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable);
                    // With no serial-enabled lines there is nothing to verify.
                    if (enableList == null || !enableList.Any()) return true;

                    //判断启用了序列号的商品是否录入序列号
                    var nullSnno = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && string.IsNullOrWhiteSpace(a.Snno));
                    if (nullSnno != null && nullSnno.Any())
                    {
                        TipMessageManager.ShowMessage("启用了序列号的商品未录入序列号，不能结算。");
                        return false;
                    }

                    // After the blank check above, this list holds one non-blank serial per
                    // serial-enabled line.
                    var tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable).Select(a => a.Snno).ToList();
                    SerialNoBiz serialNoBiz = new SerialNoBiz(companyId);
                    if (orderType == VchTypes.RetailBill)
                    {
                        // For a sale, every serial must be found in stock at the current store.
                        // The number of records returned must equal the number sent, so one
                        // missing serial out of three fails. The duplicate check keeps repeats
                        // from skewing this comparison.
                        var storeSerilalNos = serialNoBiz.GetInStockSnnos(Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), tempList);
                        if (storeSerilalNos == null || tempList.Count() != storeSerilalNos.Count())
                        {
                            TipMessageManager.ShowMessage("录入的商品序列号不在序列号库中，不能结算。");
                            return false;
                        }
                    }
                    else if (orderType == VchTypes.RetailBackBill)
                    {
                        // For a return, store id 0 is passed. Any serial found in stock is
                        // rejected, because a serial already in stock cannot come back again.
                        var serialNos = serialNoBiz.GetInStockSnnos(0, tempList);
                        if (serialNos != null && serialNos.Any())
                        {
                            TipMessageManager.ShowMessage("录入的退货商品序列号存在序列号库中，不能结算。");
                            return false;
                        }
                    }
                    else if ((int)orderType == (int)VchTypes.RetailChangeBill)
                    {
                        //非选中的商品判断是否在本店库存中
                        tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && !a.IsSelected).Select(a => a.Snno).ToList();
                        // An empty list is not sent to the stock query, so a change bill with no
                        // unselected serial lines passes this half.
                        if (tempList.Count() != 0)
                        {
                            var storeSerilalNos = serialNoBiz.GetInStockSnnos(Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), tempList.ToList());
                            if (storeSerilalNos == null || tempList.Count() != storeSerilalNos.Count())
                            {
                                TipMessageManager.ShowMessage("录入的商品序列号不在序列号库中，不能结算。");
                                return false;
                            }
                        }
                        // Selected lines on a change bill follow the return rule: none of their
                        // serials may already be in stock.
                        tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && a.IsSelected).Select(a => a.Snno).ToList();
                        if (tempList.Count() != 0)
                        {
                            var serialNos = serialNoBiz.GetInStockSnnos(0, tempList);
                            if (serialNos != null && serialNos.Any())
                            {
                                TipMessageManager.ShowMessage("录入的退货商品序列号存在序列号库中，不能结算。");
                                return false;
                            }
                        }
                    }
                    // Any other bill type passes once the presence check succeeds.
                    return true;
                }
                else
                {
                    // Outside strict mode, a serial-enabled line may lack a serial. Only the
                    // serials actually entered are verified, using the same per-bill-type rules as
                    // strict mode.
                    var enableList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable);
                    if (enableList == null || !enableList.Any()) return true;

                    var tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && !string.IsNullOrWhiteSpace(a.Snno)).Select(a => a.Snno);
                    // If no serial-enabled line has a serial entered, there is nothing to look up
                    // and settlement is allowed.
                    if (tempList == null || !tempList.Any()) return true;

                    List<string> snnoList = tempList.ToList();
                    //当录入的序列号录商品没有录完整的时候需要验证该序列号是否在库中
                    SerialNoBiz serialNoBiz = new SerialNoBiz(companyId);
                    // The sale, return and change-bill branches below mirror the strict ones, but
                    // they work on entered serials only.
                    if (orderType == VchTypes.RetailBill)
                    {
                        var storeSerilalNos = serialNoBiz.GetInStockSnnos(Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), snnoList);
                        if (storeSerilalNos == null || snnoList.Count() != storeSerilalNos.Count())
                        {
                            TipMessageManager.ShowMessage("录入的商品序列号不在序列号库中，不能结算。");
                            return false;
                        }
                    }
                    else if (orderType == VchTypes.RetailBackBill)
                    {
                        var serialNos = serialNoBiz.GetInStockSnnos(0, snnoList);
                        if (serialNos != null && serialNos.Any())
                        {
                            TipMessageManager.ShowMessage("录入的退货商品序列号存在序列号库中，不能结算。");
                            return false;
                        }
                    }
                    else if ((int)orderType == (int)VchTypes.RetailChangeBill)
                    {
                        //非选中的商品判断是否在本店库存中
                        tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && !string.IsNullOrWhiteSpace(a.Snno) && !a.IsSelected).Select(a => a.Snno).ToList();
                        if (tempList.Count() != 0)
                        {
                            var storeSerilalNos = serialNoBiz.GetInStockSnnos(Convert.ToUInt64(CurrentAuthHelper.CurrentUser.StoreID), tempList.ToList());
                            if (storeSerilalNos == null || tempList.Count() != storeSerilalNos.Count())
                            {
                                TipMessageManager.ShowMessage("录入的商品序列号不在序列号库中，不能结算。");
                                return false;
                            }
                        }
                        tempList = PTypeModelList.Where(a => a.SnEnabled != (int)SnEnableTypeEnum.UnEnable && !string.IsNullOrWhiteSpace(a.Snno) && a.IsSelected).Select(a => a.Snno).ToList();
                        if (tempList.Count() != 0)
                        {
                            var serialNos = serialNoBiz.GetInStockSnnos(0, tempList.ToList());
                            if (serialNos != null && serialNos.Any())
                            {
                                TipMessageManager.ShowMessage("录入的退货商品序列号存在序列号库中，不能结算。");
                                return false;
                            }
                        }
                        return true;

                    }
                    return true;
                }

            }
            else
                return true;
        }

        private void ClearChangeHint()
        {
            // Both the display text and the value of receivable, paid-in and change are blanked
            // together, so neither is left showing a stale amount.
            SettlementMountReceivableText = "";
            SettlementMountReceivable = "";
            PaidInAmountText = "";
            PaidInAmount = "";
            GiveChangeText = "";
            GiveChange = "";
        }

        private void ExecutePromo(PTypeComboEntity SelectedPromoModel = null, PtypeShowEntity ptype = null)
        {
            // Combo candidates are all unselected lines. When IsGetBill is set, they narrow to
            // unselected lines with no serial and a non-empty PromoVchCode.
            var ComboPTypeModelList = PTypeModelList.Where(a => !a.IsSelected).ToList();
            if (IsGetBill)
            {
                ComboPTypeModelList = PTypeModelList.Where(a => !a.IsSelected && string.IsNullOrEmpty(a.Snno) && !string.IsNullOrEmpty(a.PromoVchCode)).ToList();
            }
            // Lines that are not combo candidates are held aside, so the combo executors only see
            // the candidate list.
            var CommonPTypeModelList = PTypeModelList.Where(x => !ComboPTypeModelList.Contains(x)).ToList();

            var IsSerialNoEnabled = IsEnableSerialNo();
            var IsCumulation = SysConfigManager.IsCumulation();
            //优先用量大的组合执行
            ComboList = ComboList.OrderByDescending(x => x.Details.Count()).ToList();

            foreach (var combo in ComboList)
            {
                // Every combo is offered to every executor in comboExecuteList, and each executor
                // receives the same candidate list.
                foreach (var item in comboExecuteList)
                {
                    item.OperateOrderPtype(combo, ComboPTypeModelList);
                }
            }

            // For home-textile users the list is not rebuilt here, so PTypeModelList keeps its
            // earlier content. Otherwise the held-aside lines come first, followed by the
            // candidates.
            if (!CurrentAuthHelper.CurrentUser.IsHomeTextile)
            {
                CommonPTypeModelList.AddRange(ComboPTypeModelList);
                PTypeModelList = new ObservableCollection<PtypeShowEntity>(CommonPTypeModelList);
            }
            InitIndex(true);

            //按优先顺序 组合》公共促销》整单促销
            var normalPTypeModelList = PTypeModelList.Where(x => !(!x.IsBarcodeScale && !x.IsCombos && (!string.IsNullOrEmpty(x.PromoVchCode) || !x.IsGiveaway)) || x.IsSelected).ToList();

            // This is the exact complement of the list above. It holds unselected lines that are
            // not barcode-scale, not combos, and that either carry a PromoVchCode or are not
            // giveaways. Only these lines reach the promotion engine; the rest pass through
            // unchanged.
            var normalPTypeModelList2 = PTypeModelList.Where(x => !x.IsBarcodeScale && !x.IsCombos && (!string.IsNullOrEmpty(x.PromoVchCode) || !x.IsGiveaway) && !x.IsSelected).ToList();
            //数据转换
            var bizHelper = new PromoBusiness();
            // Eligible lines and PromoList rules are converted into the promotion engine's entity
            // and DTO forms before the engine is invoked.
            var ptypes = bizHelper.VmToPromoPtype(normalPTypeModelList2);
            var promoRules = bizHelper.PromoRuleToDto(PromoList);

            // HasVip is true whenever the current member has a non-empty ID, and the member's
            // discount goes along with it.
            var vipParam = new PromoParam
            {
                HasVip = !string.IsNullOrEmpty(VipMemberBusiness.VipMemberEntity.ID),
                isCumulation = IsCumulation,
                isEnableSerialNo = IsSerialNoEnabled,
                VipDiscount = VipMemberBusiness.VipMemberEntity.Discount
            };
            // Return bills skip rule promotions, so PromoPrefenrence and UsedPromoList keep
            // whatever values they held before.
            if (orderType != VchTypes.RetailBackBill)
            {
                var promoResult = PromoExecuter.InvokePromo(promoRules, ptypes, vipParam);
                // The engine's line results go to ParseResult together with the same eligible line
                // objects, and those objects are the ones reassembled into the list below.
                bizHelper.ParseResult(promoResult.PtypeList, normalPTypeModelList2);
                PromoPrefenrence = promoResult.TotalPrference;
                // The applied rules are turned into display entries with rule id, rule name and
                // the engine's comment.
                UsedPromoList = promoResult.PromoResult.Select(p => new DisplayShowEntity { Id = p.PromotionRuleDto.Id.ToString(), Name = p.PromotionRuleDto.RuleName, Comment = p.Comment }).ToList();
            }


            //与组合商品促销商品放一起
            normalPTypeModelList2.AddRange(normalPTypeModelList);
            // The final order puts eligible lines first, then the excluded ones. The list is then
            // merged, totals recalculated and indexes renumbered, in that order.
            PTypeModelList = new ObservableCollection<PtypeShowEntity>(normalPTypeModelList2);
            PTypeModelList = MergeOrderPtype(PTypeModelList);
            OperateTotal();
            InitIndex();

            // IsGetBill is reset, so the narrower candidate filter applies only to the run that
            // follows setting it.
            IsGetBill = false;
        }

        /// <summary>
        /// 打开促销叠加
        /// </summary>
        private void DoOpenPromoCheck()
        {
            // The callback receives the stacked result. It sets the total preference and clears
            // PromoName on lines whose Index matches a non-special result line. It then rebuilds
            // UsedPromoList and refreshes counts and totals.
            var promoCheck = new PromoCheck(PromoList, PTypeModelList, VipMemberBusiness.VipMemberEntity, promoResultAll =>
            {
                PromoPrefenrence = promoResultAll.TotalPrference;
                foreach (var promoPtypeEntity in promoResultAll.PtypeList)
                {
                    foreach (var promoPtype in PTypeModelList)
                    {
                        // Lines are matched by Index, so indexes must be current when the window
                        // opens.
                        if (promoPtype.Index == promoPtypeEntity.Index && !promoPtypeEntity.IsSpecial)
                        {
                            promoPtype.PromoName = string.Empty;
                        }
                    }
                }
                UsedPromoList = promoResultAll.PromoResult.Select(p => new DisplayShowEntity { Id = p.PromotionRuleDto.Id.ToString(), Name = p.PromotionRuleDto.RuleName, Comment = p.Comment }).ToList();
                SetAllCountAndJtotal(null, "list", null);
                RiseChange();
            });
            // The window opens at 900 by 600. When its callback receives false, the product input
            // box is cleared and refocused for the next entry.
            PopWindowHelperNew.PopWindow(promoCheck, 900, 600, "促销叠加", arg =>
            {
                if (!arg)
                {
                    txtPtypeBox.Text = string.Empty;
                    txtPtypeBox.Focus();
                }
            });
        }

        private CalcAppNew GetCalcAppNew(PtypeShowEntity selectInfo, string type, bool isBillReturn)
        {
            // The quantity is captured before the calculator opens, so the callback can compare
            // the old and new counts.
            var itemCount = selectInfo.Count;
            return new CalcAppNew(selectInfo, type, orderType, isBillReturn, arg =>
             {
                 // In "数量" (quantity) mode the edit is applied only when the count actually
                 // changed. Any other mode always passes the result on.
                 if (type == "数量")
                 {
                     //当数量变化，且当前选中的商品有促销码的，需要将促销码清除，避免重复算促销
                     if (SelectItem.Count != itemCount && !string.IsNullOrEmpty(SelectItem.PromoVchCode))
                     {
                         ClearCombo(SelectItem.PromoVchCode);
                     }
                     // A null result or an unchanged count does nothing. For example, editing 2 to
                     // 2 leaves the line untouched.
                     if (arg != null && arg.Count != itemCount)
                     {
                         ModifyNumber(arg);
                     }
                 }
                 else
                 {
                     // In modes other than quantity, the result is forwarded even when it is null.
                     ModifyNumber(arg);
                 }
                 // Focus returns to the product box after every edit, so scanning can continue.
                 txtPtypeBox.Focus();
             });
        }

        #endregion old
    }
}
