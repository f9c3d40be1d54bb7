/*
 * Applies a spend-threshold promotion to the item lines of a retail order, changing prices,
 * discounts and promotion tags on the caller's line objects. OperateOrderPtype first sums the list
 * value of the lines the promotion covers and picks the highest tier that sum reaches. It then
 * either strips this promotion from its lines, or tags the lines and passes them to the result
 * handler that PromoResultFac builds for the promotion's result type. Those handlers share the
 * order's preference dictionary, which is keyed by promotion code string. After each run,
 * CheckAllPreferenceMatched drops any entry whose tagged lines no longer reach its threshold.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;
using Welrera.Retail.Promo.PromoResultImps;

namespace Welrera.Retail.Promo.PromoImps
{
    /// <summary>
    /// 满额工具
    /// </summary>
    public class OverTotalPromo : IPromo
    {
        #region IBusinessPlugin- 该插件基本属性（默认）

        public string Name
        {
            get { return "满额"; }
        }

        public int Gobindex { get; set; }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Engin; }
        }

        public PromoType PromoType
        {
            get { return PromoType.OverTotal; }
        }

        #endregion

        #region 实例变量

        #region 属性

        /// <summary>
        /// 满额类型
        /// </summary>
        public PromoResultType PromoResultType { get; set; }

        #endregion

        #region 委托

        /// <summary>
        /// 插件执行完成通知
        /// </summary>
        public event PromoReloadDiscountEventHandler ReloadDiscount;


        #endregion

        #endregion

        #region IInterceptor - 拦截器 （可不重写）

        public void Intercept(IInvocation invocation)
        {
            if (invocation.Method.Name == "AlterCount")
            {

            }
            // Passes each intercepted call on to its target through Proceed.
            invocation.Proceed();
        }

        #endregion

        #region public methods

        public void Init(ViewModelBase viewModel)
        {

        }

        /// <summary>
        /// 方法实现
        /// 根据活动实现类型，在原单商品数据进行再处理，然后刷新商品列表
        /// </summary>
        /// <param name="promo"></param>
        /// <param name="ptypeEntityList"></param>
        /// <param name="orderPromoPreferences"></param>
        public void OperateOrderPtype(PromotionShowEntity promo, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, CustomerEntity vipMember, PtypeShowEntity ptype, bool isEnableSerialNo, bool isCumulation)
        {
            // Returns without touching the order when the promotion is absent, is not an
            // over-total promotion, or there are no lines; CheckAllPreferenceMatched is skipped in
            // these cases as well.
            if (promo == null)
            {
                return;
            }
            if (promo.Type != (int)this.PromoType) { return; }
            if (ptypeEntityList == null || !ptypeEntityList.Any()) { return; }
            {
                #region 检查满额是否可用
                //检查满额是否可用
                bool isVip = !string.IsNullOrEmpty(vipMember.ID);
                VipUseType vipUseType = (VipUseType)promo.VipuseType;
                bool isvip;
                // The returned isVipMatch decides below whether the promotion is applied or
                // removed; isvip, set by the same call, decides whether the member's discount is
                // used.
                bool isVipMatch = PromoUtils.VipUseCheck(isVip, vipUseType, out isvip);
                this.PromoResultType = (PromoResultType)promo.ResultType;
                decimal total = 0;
                foreach (PtypeShowEntity ptypeEntity in ptypeEntityList.Where(x => x.IsGiveaway == false).ToList())
                {
                    PromotionPlanShowEntity promoShowPlan = promo.PromoShowPlanList.Where(p => p.PtypeId.ToString() == ptypeEntity.Id && ptypeEntity.Unit == p.Unit).FirstOrDefault();
                    if (promoShowPlan != null && !ptypeEntity.IsCombos)
                    {
                        total += ptypeEntity.Count * ptypeEntity.Price;
                    }
                }
                // These are the lines the promotion acts on; unlike the total, this list still
                // includes giveaway lines, which MatchVip filters out later.
                List<PtypeShowEntity> updatePtypeList = ptypeEntityList.Where(p => promo.PromoShowPlanList.Where(pp => pp.PtypeId.ToString() == p.Id && p.Unit == pp.Unit).Any() && p.IsCombos == false).ToList();
                // For an all-products promotion the plan is ignored: only unit-1, non-giveaway,
                // non-combo lines that are untagged or already carry this promotion's code count,
                // so lines held by another promotion stay out of both the total and the update.
                if (promo.AllPtype)
                {
                    //如果是指定全部商品，则包含原在已存在该插单中的商品
                    total = 0;
                    updatePtypeList = ptypeEntityList.Where(x => !x.IsGiveaway && x.Unit == 1 && x.IsCombos == false && (string.IsNullOrEmpty(x.PromoVchCode) || x.PromoVchCode == promo.Vchcode.ToString())).ToList();
                    total += updatePtypeList.Where(x => !x.IsGiveaway).Sum(x => x.Price * x.Count);
                }
                // Chooses the highest tier the total reaches: with tiers 100, 200 and 300 and a
                // total of 250 the 200 tier wins, while a total of 80 matches none and gives null.
                PromotionDlyShowEntity dly = promo.PromoShowDlyList.OrderByDescending(x => x.Total).Where(x => x.Total <= total).FirstOrDefault();
                // When no tier is reached, only lines currently tagged with this promotion's code
                // are reset, so lines of other promotions keep their state.
                if (dly == null)
                {
                    if (updatePtypeList != null && updatePtypeList.Any())
                    {
                        updatePtypeList.ForEach(up =>
                        {
                            if (promo.Vchcode.ToString() == up.PromoVchCode)
                            {
                                up.PromoName = string.Empty;
                                up.PromoVchCode = string.Empty;
                                up.IsCombos = false;
                                up.IsGiveaway = false;
                                up.IsSatisfyGiveaway = false;
                                up.PromoDlyOrder = string.Empty;
                                // The handler runs before Price is restored, and OldDiscount is
                                // then taken from whatever Discount the line holds afterwards, so
                                // a discount the handler sets becomes the line's saved discount.
                                if (ReloadDiscount != null)
                                {
                                    ReloadDiscount(up);
                                }
                                up.Price = up.SalePrice;
                                up.OldDiscount = up.Discount;
                                up.JPrice = up.Price * up.Discount;
                                up.LightTotal = up.JPrice * up.Count;
                            }
                        });
                    }
                }
                else
                {
                    PromotionDlyShowEntity cdly = dly.CloneEntity();
                    // The member discount is applied to the targeted lines before matching, even
                    // when isVipMatch is false and the promotion is removed.
                    if (isvip)
                    {
                        UpdateVipSum(updatePtypeList, vipMember.Discount);
                    }
                    // Applies the promotion with the member discount when isvip is set; otherwise
                    // it uses a factor of 1, which leaves list price unchanged.
                    if (isVipMatch)
                    {
                        //是否匹配会员操作
                        //会员折扣
                        if (isvip)
                        {
                            MatchVip(ptypeEntityList, updatePtypeList, promo, orderPromoPreferences, cdly, vipMember.Discount, ptype);
                        }
                        //非会员折扣
                        else
                        {
                            MatchVip(ptypeEntityList, updatePtypeList, promo, orderPromoPreferences, cdly, 1, ptype);
                        }
                    }
                    else
                    {
                        // The promotion does not apply to this customer, so its lines are reset
                        // and its preference entry is removed.
                        NotMatchVip(ptypeEntityList, promo);
                        //处理匹配插单后非匹配操作
                        ClearOrderPreference(promo, orderPromoPreferences, ptypeEntityList);
                    }
                }
                #endregion
            }
            // Runs on every path past the early returns, so the preferences of all promotions, not
            // only this one, are rechecked against the current lines.
            CheckAllPreferenceMatched(orderPromoPreferences, ptypeEntityList);
        }
        /// <summary>
        /// 更新会员折扣
        /// </summary>
        /// <param name="updatePtypeList"></param>
        /// <param name="discount"></param>
        private void UpdateVipSum(List<PtypeShowEntity> updatePtypeList, decimal discount)
        {
            // A discount of zero or less leaves every line unchanged; otherwise each non-giveaway
            // line is repriced, e.g. Price 10, Count 3 and discount 0.9 give JPrice 9 and
            // LightTotal 27.
            if (discount > 0)
            {
                if (discount > 0)
                {
                    updatePtypeList.ForEach(x =>
                    {
                        if (!x.IsGiveaway)
                        {
                            x.Discount = discount;
                            x.JPrice = x.Price * x.Discount;
                            x.LightTotal = x.JPrice * x.Count;
                        }
                    });
                }
            }
        }
        /// <summary>
        /// 匹配vip操作
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <param name="updatePtypeList"></param>
        /// <param name="promo"></param>
        /// <param name="orderPromoPreferences"></param>
        /// <param name="dly"></param>
        /// <param name="vipdiscount"></param>
        private void MatchVip(IList<PtypeShowEntity> ptypeEntityList, List<PtypeShowEntity> updatePtypeList, PromotionShowEntity promo, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, PromotionDlyShowEntity dly, decimal vipdiscount = 1M, PtypeShowEntity ptype = null)
        {
            // Giveaway lines are dropped here, so they are neither tagged nor passed to the result
            // handler.
            updatePtypeList = updatePtypeList.Where(x => !x.IsGiveaway).ToList();
            if (updatePtypeList != null && updatePtypeList.Any())
            {
                updatePtypeList.ForEach(p =>
                {
                    p.PromoName = promo.Name;
                    p.PromoVchCode = promo.Vchcode.ToString();
                    p.IsCombos = false;
                    // Writes the tagged line back into the full list at every position with the
                    // same Index, so the caller's list holds the updated object.
                    for (int i = 0; i < ptypeEntityList.Count; i++)
                    {
                        if (ptypeEntityList[i].Index == p.Index)
                        {
                            ptypeEntityList[i] = p;
                        }
                    }
                });
                // The handler is chosen from the promotion's result type: MinusPromoResult also
                // stores the tier in orderPromoPreferences, while GiftPromoResult only reprices.
                IPromoResult promoResult = PromoResultFac.CreatePromoResult((PromoResultType)promo.ResultType);
                promoResult.OperateOnResultType(dly, updatePtypeList, orderPromoPreferences, vipdiscount, ptypeEntityList, promo, ptype);
            }
            else
            {
                //处理匹配插单后非匹配操作
                ClearOrderPreference(promo, orderPromoPreferences, ptypeEntityList);
            }
        }

        /// <summary>
        /// 不匹配相关会员
        /// </summary>
        /// <param name="ptypeEntityList"></param>
        /// <param name="promo"></param>
        private void NotMatchVip(IList<PtypeShowEntity> ptypeEntityList, PromotionShowEntity promo)
        {
            // Resets only lines tagged with this promotion's code and leaves all other lines as
            // they are.
            foreach (PtypeShowEntity item in ptypeEntityList)
            {
                if (item.PromoVchCode == promo.Vchcode.ToString())
                {
                    item.PromoVchCode = string.Empty;
                    item.PromoName = string.Empty;
                    item.Price = item.SalePrice;
                    // Barcode-scale and giveaway lines return to OldPrice instead of SalePrice;
                    // both checks set the same value, so a line that is both ends at OldPrice.
                    if (item.IsBarcodeScale)
                    {
                        item.Price = item.OldPrice;
                    }
                    if (item.IsGiveaway)
                    {
                        item.Price = item.OldPrice;
                    }
                    item.IsGiveaway = false;
                    item.IsSatisfyGiveaway = false;
                    item.PromoDlyOrder = string.Empty;
                    // JPrice is rebuilt from the restored price and the restored discount.
                    item.Discount = item.OldDiscount;
                    item.JPrice = item.Price * item.Discount;
                    item.LightTotal = item.JPrice * item.Count;
                }
            }
        }

        /// <summary>
        /// 验证是否是符合插单，若不满足即清理
        /// </summary>
        /// <param name="orderPromoPreferences"></param>
        /// <param name="ptypeEntityList"></param>
        private void CheckAllPreferenceMatched(IDictionary<string, PromotiondlyEntity> orderPromoPreferences, IList<PtypeShowEntity> ptypeEntityList)
        {
            // Keys are collected first and removed in a second pass, so the dictionary is not
            // changed while it is being enumerated.
            var removekey = new List<string>();
            foreach (var pre in orderPromoPreferences)
            {
                // The check uses list-price line totals (Count × Price), the same basis on which
                // tiers are chosen, so a member discount does not drop a matched preference.
                decimal total = ptypeEntityList.Where(x => x.PromoVchCode == pre.Key).Select(x => x.Count * x.Price).Sum();
                if (total < pre.Value.Total)
                {
                    removekey.Add(pre.Key);
                }
            }
            foreach (string key in removekey)
            {
                orderPromoPreferences.Remove(key);
            }
        }

        /// <summary>
        /// 清除相关匹配
        /// </summary>
        /// <param name="promo"></param>
        /// <param name="orderPromoPreferences"></param>
        /// <param name="ptypeEntityList"></param>
        private void ClearOrderPreference(PromotionShowEntity promo, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, IList<PtypeShowEntity> ptypeEntityList)
        {
            // Does nothing unless this promotion has a preference entry; otherwise it removes the
            // entry and returns the promotion's lines to SalePrice and OldDiscount.
            if (orderPromoPreferences.ContainsKey(promo.Vchcode.ToString()))
            {
                orderPromoPreferences.Remove(promo.Vchcode.ToString());
                foreach (PtypeShowEntity ptypeEntity in ptypeEntityList)
                {
                    if (ptypeEntity.PromoVchCode == promo.Vchcode.ToString())
                    {
                        ptypeEntity.PromoVchCode = string.Empty;
                        ptypeEntity.PromoName = string.Empty;
                        ptypeEntity.Price = ptypeEntity.SalePrice;
                        ptypeEntity.Discount = ptypeEntity.OldDiscount;
                        ptypeEntity.JPrice = ptypeEntity.Price * ptypeEntity.Discount;
                        ptypeEntity.LightTotal = ptypeEntity.JPrice * ptypeEntity.Count;
                    }
                }
            }
        }

        #endregion

    }
}
