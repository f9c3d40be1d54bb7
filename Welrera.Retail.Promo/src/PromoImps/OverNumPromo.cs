/*
 * Applies a quantity-threshold promotion to the cart lines in ptypeEntityList. OperateOrderPtype
 * checks its input, totals the qualifying quantity and picks the highest tier in
 * promo.PromoShowDlyList that the total reaches. It then either untags lines that carried this
 * promotion, or tags the matching lines and hands pricing to an IPromoResult chosen by
 * promo.ResultType. Lines are changed in place, and each line's PromoVchCode, set to the
 * promotion's Vchcode string, ties it to a promotion. The orderPromoPreferences dictionary uses
 * that same string as key; the result object works on it, and CheckAllPreferenceMatched prunes it
 * at the end of every call that passes validation.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;

using Castle.DynamicProxy;


using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Promo.PromoImps
{
    public class OverNumPromo : IPromo
    {

        public string Name
        {
            get
            {
                return "满量";
            }
        }
        public int Gobindex { get; set; }

        public BusinessPluginType Type
        {
            get
            {
                return BusinessPluginType.Promo;
            }
        }
        /// <summary>
        /// Raised for each line that loses this promotion when no tier is reached; it fires before
        /// JPrice is recomputed, so a Discount set by a handler is used in the new totals.
        /// </summary>
        public event PromoReloadDiscountEventHandler ReloadDiscount;
        public PromoType PromoType
        {
            get
            {
                return PromoType.OverNum;
            }
        }


        /// <summary>
        /// Set from promo.ResultType on every call that passes validation; the same value selects
        /// the IPromoResult used in MatchVip.
        /// </summary>
        public PromoResultType PromoResultType { get; set; }

        /// <summary>
        /// 执行逻辑入口
        /// </summary>
        /// <param name="invocation"></param>
        public void Intercept(IInvocation invocation)
        {

            if (invocation.Method.Name == "AlterCount")//修改菜品数量
            {
            }

            invocation.Proceed();
        }

        public void Init(GalaSoft.MvvmLight.ViewModelBase viewModel)
        {
        }

        public void OperateOrderPtype(PromotionShowEntity promo, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, CustomerEntity vipMember, PtypeShowEntity ptype,
          bool isEnableSerialNo, bool isCumulation)
        {
            #region 数据验证
            // Returns without change for a null promo, a promo of another type or an empty cart.
            if (promo == null)
            {
                return;
            }
            if (promo.Type != (int)PromoType)
            {
                return;
            }
            if (ptypeEntityList==null||!ptypeEntityList.Any())
            {
                return;
            }
            #endregion
    
            // vipMember must be non-null here, since its ID is read with no check; a member counts
            // as logged in when the ID is non-empty.
            var islogin = !string.IsNullOrEmpty(vipMember.ID);

                VipUseType viptype = (VipUseType)promo.VipuseType;

                bool isVip;
                // vipUseCheck decides below whether lines get the promotion at all, and isVip
                // whether the member discount is applied to them.
                bool vipUseCheck = PromoUtils.VipUseCheck(islogin, viptype, out isVip);

                PromoResultType = (PromoResultType)promo.ResultType;

                decimal sumcount = 0;
                // Totals the count of non-gift, non-combo lines whose Id and Unit match a plan
                // entry; with only item A in unit 1 in the plan, a cart of A×2, a gift A×3 and B×1
                // gives 2.
                foreach (var item in ptypeEntityList.Where(x => !x.IsGiveaway).ToList())
                {
                    var promoiotem=promo.PromoShowPlanList.Where(p => p.PtypeId.ToString() == item.Id && item.Unit == p.Unit).FirstOrDefault();
                    if (promoiotem!=null&&!item.IsCombos)
                        {
                            sumcount += item.Count;
                        }
                    
                }

                // The lines this promotion may price, chosen by the same filter as the total
                // above.
                var updatePtypeList = ptypeEntityList.Where(p => !p.IsGiveaway && promo.PromoShowPlanList.Any(pp => pp.PtypeId.ToString() == p.Id && p.Unit == pp.Unit) && !p.IsCombos).ToList();


                // With AllPtype the plan is ignored: every non-combo line in unit 1 that is
                // untagged or already tagged with this promotion qualifies, and gift lines stay in
                // the list but are left out of the total.
                if (promo.AllPtype)
                {
                    sumcount = 0;
                    updatePtypeList = ptypeEntityList.Where(x => x.Unit == 1 && !x.IsCombos && (string.IsNullOrEmpty(x.PromoVchCode)||x.PromoVchCode == promo.Vchcode.ToString())).ToList();
                    sumcount += updatePtypeList.Where(x => !x.IsGiveaway).Sum(x => x.Count);
                }

                // Highest tier whose Num the total reaches: with tiers 3 and 5, a total of 4 picks
                // 3, and a total of 2 gives null.
                var dly = promo.PromoShowDlyList.OrderByDescending(x => x.Num).Where(x => x.Num <= sumcount).FirstOrDefault();
                if (dly == null)//购物车数量不够 
                {
                    if (updatePtypeList != null && updatePtypeList.Any())//未达标的商品的促销和igive信息需要清除
                    {
                        updatePtypeList.ForEach(delegate(PtypeShowEntity up)
                        {
                            // Only lines tagged with this promotion are reset; Price returns to
                            // SalePrice and the totals use whatever Discount the line has after
                            // ReloadDiscount.
                            if (promo.Vchcode.ToString() == up.PromoVchCode)//是此条满量促销活动
                            {
                                up.PromoName = string.Empty;
                                up.PromoVchCode = string.Empty;
                                up.IsCombos = false;
                                up.IsGiveaway = false;
                                up.IsSatisfyGiveaway = false;
                                up.PromoDlyOrder = string.Empty;
                                if (ReloadDiscount != null)
                                {
                                    ReloadDiscount(up);//促销折扣变化时 作此变化方法
                                }
                                up.Price = up.SalePrice;
                                up.JPrice = up.Price * up.Discount;
                                up.LightTotal = up.JPrice * up.Count;
                            }
                        });
                    }
                }
                else
                {
                    var clonDly = dly.CloneEntity();

                    #region 会员新增时 需要计算达到多少量
                    if (isVip)
                    {
                        // Applies the member discount to the qualifying lines and recomputes their
                        // totals before tier matching.
                        UpdateVipSum(updatePtypeList, vipMember.Discount);
                    }
                    #endregion

                    #region 匹配折扣信息
                    // When the promotion is usable, MatchVip prices with the member discount, or
                    // with 1 for non-members; otherwise this promotion is stripped from its lines
                    // and its preference entry dropped.
                    if (vipUseCheck)
                    {
                        if (isVip)
                        {
                            MatchVip(ptypeEntityList, updatePtypeList, promo, orderPromoPreferences, clonDly, vipMember.Discount, ptype);
                        }
                        else
                        {
                            MatchVip(ptypeEntityList, updatePtypeList, promo, orderPromoPreferences, clonDly, 1, ptype);

                        }
                        //在符合VIP条件时 折扣更新可用.
                    }
                    else
                    {
                        NotMatchVip(ptypeEntityList,promo);
                        ClearOrderPreference(promo,orderPromoPreferences,ptypeEntityList);
                    }
                    #endregion
                }

                 // Runs whether or not a tier was reached, so every entry whose tagged lines no
                 // longer reach its tier is removed, not just this promotion's.
                 CheckAllPreferenceMatched(orderPromoPreferences, ptypeEntityList);
        }


        /// <summary>
        /// 会员新增时，更新购物车商品的折扣。
        /// </summary>
        private void UpdateVipSum(List<PtypeShowEntity> updatePtypeList, decimal discount)
        {
            // A discount of zero or below leaves the lines unchanged.
            if (discount > 0)
            {

                updatePtypeList.ForEach(delegate(PtypeShowEntity x)
                {
                    x.Discount = discount;
                    x.JPrice = x.Price * x.Discount;
                    x.LightTotal = x.JPrice * x.Count;
                });
            }
        }
        /// <summary>
        /// Removes each entry whose tagged lines, summed by Count, fall short of the entry's Num;
        /// an entry keyed "12" with Num 5 and tagged lines totalling 3 is dropped. Keys are
        /// collected first and removed after the loop, because changing a dictionary while
        /// enumerating it throws.
        /// </summary>
        private void CheckAllPreferenceMatched(IDictionary<string, PromotiondlyEntity> orderPromoPreferences, IList<PtypeShowEntity> ptypeEntityList)
        {
            //清理取消前N位满量带来的优惠的存在.
            List<string> removePrevcode = new List<string>();

            foreach (var pre in orderPromoPreferences)
            {

                // Compares the quantity on the tagged lines with the tier Num.
                decimal sumcount = ptypeEntityList.Where(x => x.PromoVchCode == pre.Key).Select(x => x.Count).Sum();

                if (sumcount < pre.Value.Num)
                {
                    removePrevcode.Add(pre.Key);
                }
            }

            foreach (var prevcode in removePrevcode)
            {
                orderPromoPreferences.Remove(prevcode);
            }
        }

        private void MatchVip(IList<PtypeShowEntity> ptypeEntityList,
            List<PtypeShowEntity> updatePtypeList,
            PromotionShowEntity promo,
            IDictionary<string, PromotiondlyEntity> orderPromoPreferences,
            PromotiondlyEntity dly, decimal vipdiscount = 1, PtypeShowEntity ptype = null)
        {

            // Reassigning the parameter drops gift lines from this method's view only; the
            // caller's list is not filtered.
            updatePtypeList = updatePtypeList.Where(x => !x.IsGiveaway).ToList();
            if (updatePtypeList != null && updatePtypeList.Any())
            {
                updatePtypeList.ForEach(delegate(PtypeShowEntity p)
                 {
                     p.PromoName = promo.Name;
                     p.PromoVchCode = promo.Vchcode.ToString();
                     p.IsCombos = false;

                     // Puts p back at every position of ptypeEntityList whose line has the same
                     // Index.
                     for (int i = 0; i < ptypeEntityList.Count; i++)
                     {
                         if (ptypeEntityList[i].Index == p.Index)
                         {
                             ptypeEntityList[i] = p;//折扣信息进行修改后再次赋值.
                         }
                     }
                 });




                // The result object receives the chosen tier, the non-gift lines, the preference
                // dictionary and the discount to use.
                IPromoResult result = PromoResultFac.CreatePromoResult((PromoResultType)promo.ResultType);

                result.OperateOnResultType(dly, updatePtypeList, orderPromoPreferences, vipdiscount, ptypeEntityList, promo, ptype);
            }
            else
            {
                // No non-gift line qualifies, so this promotion's preference entry and line tags
                // are cleared.
                ClearOrderPreference(promo, orderPromoPreferences, ptypeEntityList);
            }
        }

        /// <summary>
        /// Removes this promotion from every line tagged with it: Price returns to SalePrice, or to
        /// OldPrice for barcode-scale or gift lines, with the gift check made before IsGiveaway is
        /// cleared, and Discount returns to OldDiscount before totals are recomputed.
        /// </summary>
        private void NotMatchVip(IList<PtypeShowEntity> ptypeEntityList, PromotionShowEntity promo)
        {

            foreach (PtypeShowEntity p in ptypeEntityList)
            {
                if (p.PromoVchCode == promo.Vchcode.ToString())//取消满量优惠.
                {
                    p.PromoVchCode = string.Empty;
                    p.PromoName = string.Empty;
                    p.Price = p.SalePrice;
                    if (p.IsBarcodeScale)
                    {
                        p.Price = p.OldPrice;
                    }
                    if (p.IsGiveaway)
                    {
                        p.Price = p.OldPrice;
                    }

                    p.IsGiveaway = false;
                    p.IsSatisfyGiveaway = false;
                    p.PromoDlyOrder = string.Empty;
                    p.Discount = p.OldDiscount;
                    p.JPrice = p.Price * p.Discount;
                    p.LightTotal = p.JPrice * p.Count;
                }
            }
        }

        /// <summary>
        /// Acts only when orderPromoPreferences has an entry for this promotion, so lines tagged
        /// with it but lacking an entry keep their tag and price.
        /// </summary>
        private void ClearOrderPreference(PromotionShowEntity promo, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, IList<PtypeShowEntity> ptypeEntityList)
        {
            if (orderPromoPreferences.ContainsKey(promo.Vchcode.ToString()))
            {
                orderPromoPreferences.Remove(promo.Vchcode.ToString());
                foreach (var p in ptypeEntityList)
                {
                    if (p.PromoVchCode == promo.Vchcode.ToString())
                    {
                        p.PromoVchCode = string.Empty;
                        p.PromoName = string.Empty;
                        // Price returns to SalePrice and JPrice applies the restored Discount, as
                        // in the other reset paths.
                        p.Price = p.SalePrice;
                        p.Discount = p.OldDiscount;
                        p.JPrice = p.Price * p.Discount;
                        p.LightTotal = p.JPrice * p.Count;
                    }
                }
            }
        }
    }
}
