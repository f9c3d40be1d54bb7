/*
 * Applies a special-price promotion to cart lines whose Id and Unit match an entry of
 * promo.PromoShowPlanList, skipping combo, barcode-scale and gift lines. OperateOrderPtype first
 * gives each matching line a SpenPriceNum, the summed count of all plan products in that line's
 * unit. A second pass prices each matching line at the plan price and tags it with the promotion's
 * Vchcode when the member rule allows it and SpenPriceNum reaches promo.Limitptypecount. Otherwise
 * the line is repriced from its current state, and its tag is cleared only if it held this
 * promotion. Lines are changed in place.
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
    public class SpePricePromo : IPromo
    {

        public string Name
        {
            get
            {
                return "特价";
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
        public PromoType PromoType
        {
            get
            {
                return PromoType.SPrice;
            }
        }
        public event PromoReloadDiscountEventHandler ReloadDiscount;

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

        public void OperateOrderPtype(PromotionShowEntity promo, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, CustomerEntity vipMember,
             PtypeShowEntity ptype, bool isEnableSerialNo, bool isCumulation)
        {
            // Set before validation, so it holds SpePrice even when the call returns early.
            PromoResultType = PromoResultType.SpePrice;

            #region 数据验证
            if (promo == null || promo.PromoShowPlanList == null || !promo.PromoShowPlanList.Any())
            {
                return;
            }
            if (promo.Type != (int)PromoType)
            {
                return;
            }
            if (ptypeEntityList == null || !ptypeEntityList.Any())
            {
                return;
            }

            #endregion

            // Builds a new list without gift lines; the caller's list keeps them, and they are not
            // touched here.
            ptypeEntityList = ptypeEntityList.Where(x => !x.IsGiveaway).ToList();
           
            // vipMember must be non-null here, since its ID is read with no check.
            var islogin = !string.IsNullOrEmpty(vipMember.ID);

            VipUseType viptype = (VipUseType)promo.VipuseType;

            bool isVip;
            bool vipUseCheck = PromoUtils.VipUseCheck(islogin, viptype, out isVip);

            var alreadyMatched = ptypeEntityList.Where(x => !string.IsNullOrEmpty(x.PromoVchCode) && x.PromoVchCode != "0").ToList();//已有优惠
            var mayMatched = ptypeEntityList.Where(x => string.IsNullOrEmpty(x.PromoVchCode) || x.PromoVchCode == "0").ToList();//尚无优惠

            var mayMatchedBeClean = new List<PtypeShowEntity>();
            var shouldMatchedPromo = new List<PtypeShowEntity>();
            var shouldMatchedNoPromoPtype = new List<PtypeShowEntity>();

            var curorder = new List<PtypeShowEntity>();//存放当前订单的副本

            var notmatchOrder = new List<PtypeShowEntity>();

            curorder= ptypeEntityList.ToList().CloneEntityDeep().ToList();


            #region 给整个Order赋SpenPriceNum值...
            // Each plan product is counted once through GroupBy on PtypeId, summing its non-combo,
            // non-scale lines in the current line's unit; with plan products A and B and a cart of
            // A×2 and B×3 in unit 1, both lines get SpenPriceNum 5.
            foreach (PtypeShowEntity item in ptypeEntityList)//整个Order刷新现在的菜品SpenPriceNum
            {
                var promoiotem = promo.PromoShowPlanList.Where(p => p.PtypeId.ToString() == item.Id && p.Unit == item.Unit).FirstOrDefault();
                if (promoiotem != null && !item.IsCombos && !item.IsBarcodeScale)
                {
                    item.SpenPriceNum = 0;
                    foreach (var promoiotem2 in promo.PromoShowPlanList.GroupBy(p => p.PtypeId).Select(g => g.First()))
                    {
                        item.SpenPriceNum = item.SpenPriceNum + ptypeEntityList.Where(x => x.Id == promoiotem2.PtypeId.ToString() && x.Unit == item.Unit && !x.IsCombos && !x.IsBarcodeScale).Sum(s=>s.Count);
                    }
                }
            }
            #endregion

            foreach (PtypeShowEntity item in ptypeEntityList)
            {
                var promoiotem = promo.PromoShowPlanList.Where(p => p.PtypeId.ToString() == item.Id && p.Unit == item.Unit).FirstOrDefault();
                if (promoiotem != null && !item.IsCombos && !item.IsBarcodeScale)
                {
                   
                    if (isVip)
                    {
                        // The member discount is set on every matching line before the threshold
                        // check, so it also stays on lines that miss the threshold.
                        item.Discount = vipMember.Discount;
                    }

                    #region 匹配折扣信息
                    // With Limitptypecount 4, a SpenPriceNum of 5 gets the plan price and 3 falls
                    // to the else branch.
                    if (vipUseCheck && item.SpenPriceNum >= promo.Limitptypecount)//符合VIP条件且购买数量是否大于临界数量
                    {
                            item.PromoVchCode = promo.Vchcode.ToString();
                            // PromoUtils.AddCommentPrefix builds the new name from the promotion's
                            // name and the line's current PromoName.
                            item.PromoName = PromoUtils.AddCommentPrefix(promo.Name, item.PromoName);
                            item.IsCombos = false;
                            if (!isVip)
                            {
                                // Non-members pay the plan price with no further discount.
                                item.Discount = 1;
                            }
                            item.Price = promoiotem.Price;
                            item.JPrice = item.Price * item.Discount;
                            item.LightTotal = item.JPrice * item.Count;
                    }
                    else
                    {
                        // Price goes back to SalePrice when the line carries any promotion tag,
                        // even another promotion's, or when the member is marked Deleted;
                        // otherwise the current price is kept.
                        if (!string.IsNullOrEmpty(item.PromoVchCode) || vipMember.Deleted)
                        {
                            item.Price = item.SalePrice;
                        }
                        // Only this promotion's tag is removed; OldDiscount then takes the
                        // Discount left after any ReloadDiscount handlers ran.
                        if (item.PromoVchCode == promo.Vchcode.ToString())//取消特价优惠.
                        {
                            item.PromoVchCode = string.Empty;
                            item.PromoName = string.Empty;
                            item.IsCombos = false;
                            if (ReloadDiscount != null)
                            {
                                ReloadDiscount(item);//促销折扣变化时 作此变化方法
                            }
                            item.OldDiscount = item.Discount;
                        }
                        item.Price = item.Price;
                        item.JPrice = item.Price * item.Discount;
                        item.LightTotal = item.JPrice * item.Count;
                        
                    }
                    #endregion
                }
            }
           
        }
    }
}
