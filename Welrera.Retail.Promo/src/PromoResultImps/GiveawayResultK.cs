/*
 * Applies and checks giveaway promotions on a sale's product lines. OperateOnResultType reprices
 * the lines being promoted and keeps the rules whose threshold the order meets. It then passes
 * them to HandleGiveaway, which turns units of the rule's gift product into gift lines through
 * SetGiveawayEntity, cloning a line when only part of it is needed. The promotion passed in is
 * kept in a field that HandleGiveaway reads, so OperateOnResultType has to run first.
 * ChcekGiveaway validates a finished line list in two passes of InnerCheckAway, which share
 * results through two static lists that every call resets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Promo.PromoResultImps
{
    public class GiveawayResultK : IPromoResult
    {
        /// <summary>
        /// Set by OperateOnResultType and read by HandleGiveaway for its AllPtype checks; it stays
        /// null until OperateOnResultType has run.
        /// </summary>
        private PromotionShowEntity _promo;

        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Giveaway; }
        }

        public string Name
        {
            get { return "赠送"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.OfferPlugins; }
        }

        public void Init(GalaSoft.MvvmLight.ViewModelBase viewModel)
        {
        }
        /// <summary>
        /// Static, so shared by every instance. ChcekGiveaway resets both lists, the promo pass of
        /// InnerCheckAway fills promogivelist with credited paid lines and givelist with their
        /// gifts, and the giveaway pass reads both.
        /// </summary>
        public static List<PtypeShowEntity> promogivelist = null;
        public static List<PtypeShowEntity> givelist = null;
        /// <summary>
        /// Lets the intercepted call proceed unchanged.
        /// </summary>
        public void Intercept(Castle.DynamicProxy.IInvocation invocation)
        {
            invocation.Proceed();
        }

        /// <summary>
        /// Once updatePtypeList has lines, promo and ptypeEntityListall are dereferenced, so
        /// callers must pass both even though they default to null; dly.Total bounds which rules
        /// can apply.
        /// </summary>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> updatePtypeList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1,IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
             _promo = promo;
            if (updatePtypeList == null || !updatePtypeList.Any())
            {
                return;
            }

            //按折扣重新计算价格
            foreach (var p in updatePtypeList)
            {
                // Gift lines keep their current discount and every other line takes the member
                // discount; both are then repriced so JPrice and LightTotal match Count. For
                // example, Price 50, vipdiscount 0.9 and Count 2 give JPrice 45 and LightTotal 90.
                if (!p.IsGiveaway)
                {
                    p.Discount = vipdiscount;
                }                

                p.JPrice = p.Price * p.Discount;
                p.LightTotal = p.JPrice * p.Count;
            }

            //分割已满促销和未满促销商品
            //促销总数量，从大到小 或者按金额
            var promoptypelist = ptypeEntityListall.Where(x => x.PromoVchCode == dly.Vchcode && !x.IsGiveaway).OrderByDescending(o => o.Count).ToList();
            // Rules whose amount threshold fits within the order total, largest first; each branch
            // below narrows them into availableRuleList.
            var useRuleList = promo.PromoShowDlyList.Where(x => x.Total <= dly.Total).OrderByDescending(x => x.Total).ToList();
            var availableRuleList = new List<PromotiondlyEntity>();
            // Lines counted for the quantity rule: gifts already made by this promotion plus the
            // lines being promoted, so existing gift units still count toward the total.
            var unpromoptypelist = ptypeEntityListall.Where(x => (x.PromoVchCode == promo.Vchcode && x.IsGiveaway) || updatePtypeList.Contains(x)).ToList();
            var unpromoptypetypeids = unpromoptypelist.Select(x => x.Id).ToList();
            if (promo.Type == (int)PromoType.OverNum)
            {
                // Every rule that passes its test is kept, not only the largest; HandleGiveaway
                // decides which rule is applied.
                foreach (var item in useRuleList.OrderBy(x => x.GiveawayNum))
                {
                    var promonum = unpromoptypelist.Sum(x => x.Count);
                    // When the gift product is among the counted lines, some counted units will
                    // become the gift, so the count must be strictly above Num. For example, Num 3
                    // fails with 3 units and passes with 4; otherwise reaching Num is enough.
                    if (unpromoptypetypeids.Contains(item.GiveawayId))
                    {
                        var unpromocount = item.Num;
                        if (promonum - unpromocount > 0)
                        {
                            availableRuleList.Add(item);
                        }
                    }
                    else
                    {
                        if (promonum >= item.Num)
                        {
                            availableRuleList.Add(item);
                        }
                    }
                }
                HandleGiveaway(ptypeEntityListall, availableRuleList, updatePtypeList);
            }
            if (promo.Type == (int)PromoType.OverTotal)
            {                
                foreach (var item in useRuleList.OrderBy(x => x.GiveawayNum))
                {
                    var promonum = ptypeEntityListall.Where(x => x.IsSatisfyGiveaway).Sum(x => x.LightTotal);
                    // The spend compared with each rule is the repriced total of the lines being
                    // promoted.
                    promonum = updatePtypeList.Sum(x => x.LightTotal);
                    if (unpromoptypetypeids.Contains(item.GiveawayId))
                    {
                        decimal totalPrice = 0;
                        // When the gift product is itself being bought, its cheapest units are
                        // counted one at a time in JPrice order until GiveawayNum are reached, and
                        // their price is taken off the spend. For example, GiveawayNum 2 with
                        // lines at JPrice 5 (Count 1) and 8 (Count 3) gives totalPrice 13, so a
                        // spend of 100 still meets a Total of 80.
                        var itemJPrice = ptypeEntityListall.Where(x => x.Id == item.GiveawayId).OrderBy(x=>x.JPrice);
                        decimal giveawayCount = 0;
                        var isContinue=false;
                        foreach (var uItem in itemJPrice)
                        {
                            var pCount = uItem.Count;
                            while (true)
                            {
                                totalPrice += uItem.JPrice * 1;
                                giveawayCount += 1;       
                                //刚好满足赠送商品最后结束循环
                                if (giveawayCount == item.GiveawayNum)
                                {
                                    isContinue=true;
                                    break;
                                }
                                pCount -= 1;
                                if (pCount <= 0)
                                    break;
                            }
                            if (isContinue)
                                break;
                        }

                        // Too few units of the gift product to make GiveawayNum gifts skips this
                        // rule.
                        if (giveawayCount != item.GiveawayNum)
                            continue;
                        if (promonum - totalPrice >= item.Total)
                        {
                            availableRuleList.Add(item);
                        }
                    }
                    else
                    {
                        if (promonum >= item.Total)
                        {
                            availableRuleList.Add(item);
                        }
                    }
                }
                HandleGiveaway(ptypeEntityListall, availableRuleList, updatePtypeList);
            }
        }

        /// <summary>
        /// 处理赠送逻辑
        /// </summary>
        /// <param name="useRuleList">按rule排序</param>        
        private void HandleGiveaway(IList<PtypeShowEntity> ptypeEntityListall, IList<PromotiondlyEntity> useRuleList, IList<PtypeShowEntity> updateList)
        {
            // Rules are tried from the largest Num down, and the loop stops once a branch sets
            // isexit; a rule that cannot be completed falls through to the next one.
            if (useRuleList == null || useRuleList.Count == 0)
            {
                return;
            }

            //赠送时按满足数量最大 到最小的顺序添加
            useRuleList = useRuleList.OrderByDescending(x => x.Num).ToList();
            //取得满足条件最大的促销设置满足时执行
            foreach (var useRule in useRuleList)
            {
                // True when the gift product is among the promoted lines. That branch takes the
                // gifts from that product's units beyond Num.
                var hasProm = updateList.ToList().Where(x => x.Id == useRule.GiveawayId).Any();
                // Every promoted line is stamped with the rule being tried; a later rule
                // overwrites the stamp when the loop continues.
                foreach (var s in updateList)
                {
                    s.PromoDlyOrder = useRule.Dlyorder;
                }

                //已加入促销的商品
                var promoptypelist = ptypeEntityListall.Where(x => x.Id == useRule.GiveawayId && x.Unit == 1).OrderByDescending(s=>s.IsGiveaway).ThenByDescending(o=>o.Count).ToList();


                var si = ptypeEntityListall.Where(x => !(x.Id == useRule.GiveawayId && x.Unit == 1)).ToList();
                if (_promo.AllPtype)
                {
                    si = ptypeEntityListall.Where(x => x.Unit != 1 && x.Id!=useRule.GiveawayId).ToList();
                }

                bool isexit = false;
                var isfind = new List<PtypeShowEntity>();
                if (_promo.AllPtype)
                {
                    // With AllPtype the whole promoted quantity counts toward Num, and the gift
                    // count shrinks when that quantity falls short of Num plus GiveawayNum. For
                    // example, Num 3 and GiveawayNum 2 give one gift for 4 units, two for 6, and
                    // none for 3, in which case the next rule is tried.
                    var gpromonum = updateList.Sum(x => x.Count);
                    var gpromoshownum = useRule.Num + useRule.GiveawayNum;
                    decimal faddcount;

                    // Existing gifts come first, then smaller lines, so current gifts are reused
                    // before other lines are converted.
                    promoptypelist = promoptypelist.OrderByDescending(o => o.IsGiveaway).ThenBy(o => o.Count).ToList();

                    if (gpromonum < gpromoshownum)
                    {
                        faddcount = gpromonum - useRule.Num;
                        if (faddcount <= 0)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        faddcount = useRule.GiveawayNum;
                    }

                    if (promoptypelist.Any())
                    {
                        decimal shimnum = 0;
                        shimnum += si.Where(x => x.Unit == 1).Sum(x => x.Count);
                        for (int i = 0; i < promoptypelist.Count; i++)
                        {
                            shimnum += promoptypelist[i].Count;
                            if (shimnum >= faddcount)
                            {
                                // If the line that reaches the target is already a gift of this
                                // rule, the walk stops without marking it again.
                                if (promoptypelist[i].PromoDlyOrder == useRule.Dlyorder&&promoptypelist[i].IsGiveaway)
                                {
                                    isexit = true;
                                    break;
                                }
                                else
                                {
                                    if (shimnum > faddcount)
                                    {
                                        // The line crosses the gift quantity, so it is split: the
                                        // clone keeps the surplus at its own price and this line
                                        // keeps only the units still needed for the gift quantity
                                        // before repricing.
                                        // For example, a running sum of 5 against a target of 3
                                        // leaves a clone of 2.
                                        decimal numless = shimnum-faddcount;
                                        var obj = promoptypelist[i].DeepClone();
                                        obj.Count = numless;
                                        promoptypelist[i].Count = promoptypelist[i].Count - numless;
                                        ptypeEntityListall.Add(obj);
                                    }
                                }

                                isexit = true;
                                
                            }
                            // Every line up to and including the one that reaches the target
                            // becomes a gift.
                            SetGiveawayEntity(promoptypelist[i], useRule);
                                                        
                            if (isexit)
                            {
                                break;
                            }
                            
                        }
                        // Once any gift-product line exists, the rule counts as applied and the
                        // rule loop ends, even if the running sum never reached the target.
                        isexit = true;
                    }
                    
                    if (isexit)
                    {
                        break;
                    }
                    
                }

                if (hasProm&&!_promo.AllPtype)
                {
                    int i = 0;
                    decimal shimnum = 0;
                    // Total units of the gift product. Below Num plus GiveawayNum, only the units
                    // above Num become gifts; at or above it, GiveawayNum units are taken.
                    decimal promotpypenum = promoptypelist.Sum(x => x.Count);
                    // Gifts first, then smaller and then cheaper lines.
                    promoptypelist = promoptypelist.OrderByDescending(s => s.IsGiveaway).ThenBy(o => o.Count).ThenBy(p=>p.Price).ToList();
                    if (promotpypenum < useRule.Num + useRule.GiveawayNum)
                    {
                        i = 0;
                        // If no line brings the running sum to Num, nothing is marked, isexit
                        // stays false and the next rule is tried.
                        for (; i < promoptypelist.Count; i++)
                        {
                            shimnum += promoptypelist[i].Count;
                            decimal numless = 0;
                            
                            if(shimnum>=useRule.Num)
                            {
                                //超出负数处理
                                if (shimnum > useRule.Num)
                                {
                                    // Only the part above Num is gifted here. The original line
                                    // keeps its units up to Num at full price and the clone carries the rest
                                    // as gifts. For example, with a running sum of 7 and Num of 4,
                                    // the clone gets 3.
                                    numless = shimnum - useRule.Num;
                                    var obj = promoptypelist[i].DeepClone();
                                    obj.Count = numless;
                                    promoptypelist[i].Count = promoptypelist[i].Count - numless;
                                    SetGiveawayEntity(obj, useRule);
                                    isfind.Add(obj);
                                }
                                // Every line after the one that crossed Num becomes a gift in
                                // full.
                                i++;
                                for (; i < promoptypelist.Count; i++)
                                {
                                    SetGiveawayEntity(promoptypelist[i], useRule);
                                }
                                isexit = true;
                                break;
                            }
                        }
                        promoptypelist.AddRange(isfind);
                        foreach (var f in isfind)
                        {
                            ptypeEntityListall.Add(f);
                        }
                        // This rebinds only the local parameter; the clones collected in isfind
                        // were added to the caller's list above.
                        ptypeEntityListall = new List<PtypeShowEntity> (promoptypelist);
                    }
                    else
                    {                        
                            // OrderByDescending is stable, so the count and price order set above
                            // is kept within the gift and non-gift groups.
                            promoptypelist = promoptypelist.OrderByDescending(x => x.IsGiveaway).ToList();
                            i = 0;
                            for (; i < promoptypelist.Count; i++)
                            {
                                shimnum += promoptypelist[i].Count;
                                decimal numless = 0;
                                if (shimnum >= useRule.GiveawayNum)
                                {
                                    if (shimnum > useRule.GiveawayNum)
                                    {
                                        numless = shimnum - useRule.GiveawayNum;
                                        var obj = promoptypelist[i].DeepClone();
                                        obj.Count = numless;
                                        // The line is cut to the remaining gift count and becomes
                                        // the gift; the clone keeps the surplus with the line's
                                        // earlier price and flags.
                                        promoptypelist[i].Count = useRule.GiveawayNum;
                                        SetGiveawayEntity(promoptypelist[i], useRule);
                                        ptypeEntityListall.Add(obj);
                                        isexit = true;
                                        break;
                                    }
                                    else
                                    {
                                        SetGiveawayEntity(promoptypelist[i], useRule);
                                        isexit = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    // A line smaller than the remaining gift count becomes a gift
                                    // whole. shimnum drops back and the rule's GiveawayNum is
                                    // lowered, so the next line is compared with what is still
                                    // owed. This writes into the rule object held by
                                    // promo.PromoShowDlyList, so the lowered value remains after
                                    // the call. For example, GiveawayNum 3 with lines of 1 and 5
                                    // gifts the 1, then cuts the 5 to 2 and clones the other 3.
                                    var entity = SetGiveawayEntity(promoptypelist[i], useRule);
                                    shimnum -= entity.Count;
                                    useRule.GiveawayNum -= entity.Count;
                                }
                            }
                        
                    }
                    // If the walk ends short of the gift count, lines already marked stay gifts
                    // and the next rule is tried.
                    if(isexit)
                    {
                        break;
                    }
                }
                else
                {
                    // Reached when the gift product is not being promoted, or when AllPtype found
                    // no line of it. The promoted quantity must reach Num, and then GiveawayNum
                    // units of the gift product are taken.
                    if (promoptypelist != null && promoptypelist.Any() && (updateList.Sum(x => x.Count) >= useRule.Num))
                    {
                        promoptypelist = promoptypelist.OrderByDescending(s => s.IsGiveaway).ThenBy(o => o.Count).ToList();
                        // Set before the walk, so the rule loop ends after this rule even when
                        // fewer than GiveawayNum units exist.
                        isexit = true;
                        int i = 0;
                        decimal shimnum = 0;
                        decimal allpromonum = updateList.Sum(x => x.Count);
                        i = 0;
                        for (; i < promoptypelist.Count; i++)
                        {
                            shimnum += promoptypelist[i].Count;
                            decimal numless = 0;
                            if (shimnum >= useRule.GiveawayNum)
                            {
                                if (shimnum > useRule.GiveawayNum)
                                {
                                    numless = shimnum - useRule.GiveawayNum;
                                    var obj = promoptypelist[i].DeepClone();
                                    // A line that is already a gift is not split; it stays a gift
                                    // at its full count, even above GiveawayNum.
                                    if (!obj.IsGiveaway)
                                   {
                                       obj.Count = numless;
                                       promoptypelist[i].Count = useRule.GiveawayNum;
                                       ptypeEntityListall.Add(obj);
                                   }
                                    
                                }
                                SetGiveawayEntity(promoptypelist[i], useRule);
                                break;
                            }
                            else
                            {
                                // As in the branch above, a whole line below the remaining count
                                // becomes a gift and lowers the rule's GiveawayNum.
                                var entity = SetGiveawayEntity(promoptypelist[i], useRule);
                                shimnum -= entity.Count;
                                useRule.GiveawayNum -= entity.Count;
                            }
                        }
                    }
                    if (isexit)
                    {
                        break;
                    }
                }

            }
        }

        private PtypeShowEntity SetGiveawayEntity(PtypeShowEntity addEntity, PromotiondlyEntity useRule)
        {
            // Reprices the line at the rule's GiveawayPrice with no discount, ties it to the rule
            // by Vchcode and Dlyorder, clears IsCombos and flags it as a gift. It changes and
            // returns the same object, so callers can read its Count afterwards.
            addEntity.Discount = 1;
            addEntity.Price = useRule.GiveawayPrice;
            addEntity.JPrice =  addEntity.Price * addEntity.Discount;
            addEntity.lightTotal = addEntity.JPrice * addEntity.Count;
            // The prefix is added through PromoUtils to whatever PromoName the line already has.
            addEntity.PromoName = PromoUtils.AddCommentPrefix("赠送商品", addEntity.PromoName);
            addEntity.PromoVchCode = useRule.Vchcode;
            addEntity.PromoDlyOrder = useRule.Dlyorder;
            addEntity.IsCombos = false;
            /*psst添加商品时里面携带的字段影响了之后不同数量的添加(rule limit)*/
            addEntity.IsGiveaway = true;
            addEntity.LightTotal = addEntity.JPrice * addEntity.Count;
            return addEntity;
        }

        //检查赠品达标运用情况，赠品是否都能送出
        public bool ChcekGiveaway( IList<PtypeShowEntity> ptypeEntityList)
        {
            // Both shared lists are reset here, so a check never reuses the results of an earlier
            // one.
            promogivelist = new List<PtypeShowEntity>();
            givelist = new List<PtypeShowEntity>();
            var result = true;
            // Selected lines are left out of both passes, but the orphan-gift test below still
            // sees them.
            var shimulist = ptypeEntityList.Where(x => !x.IsSelected).ToList();
            // Any gift line with no promotion code fails the check at once.
            if (!checkIsGift(ptypeEntityList))
                return false;
            //正常促销中商品
            var promptypelist = shimulist.Where(x => !string.IsNullOrEmpty(x.PromoVchCode) && !x.IsGiveaway && !x.IsCombos).ToList();
            //未成赠品
            var unpromptypelist = shimulist.Where(x => !string.IsNullOrEmpty(x.PromoVchCode) && x.IsGiveaway && !x.IsCombos).ToList();
            // The promo pass must run first because it fills promogivelist and givelist, which the
            // giveaway pass reads. The giveaway pass walks only gifts not yet credited, with the
            // two lists swapped, so each remaining gift needs an uncredited paid line of its own
            // rule.
            InnerCheckAway(promptypelist, unpromptypelist, "promo", ref result);
            if(!result)
            {
                return result;
            }
            InnerCheckAway(unpromptypelist.Where(x => !givelist.Contains(x)).ToList(), promptypelist, "giveaway", ref result);
            return result;
        }
        
        static  bool checkIsGift(IList<PtypeShowEntity> ptypeEntityList)
        {
          return  ptypeEntityList.Where(x => string.IsNullOrEmpty(x.PromoVchCode) && x.IsGiveaway).ToList().Count == 0;
        }

        static void InnerCheckAway(List<PtypeShowEntity> promptypelist, List<PtypeShowEntity> unpromptypelist, string checksign, ref bool result)
        {
            // The promotion service is built from the current user's company, token and store, and
            // each line's promotion is looked up by its code, once per line.
            var biz = new PromotionBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, CurrentAuthHelper.CurrentUser.StoreID, null);
            PromotionShowEntity promo = null;
            List<PtypeShowEntity> unpromogivelist = null;
            foreach (var item in promptypelist)
            {
                promo = biz.GetDlyListByVchcodes(item.PromoVchCode);
                // A line whose promotion is not a giveaway is skipped, and the lines after it
                // are still checked.
                if (promo.ResultType != (int)PromoResultType.Giveaway)
                    continue;
                // The rule is the one whose Dlyorder the line carries; when none matches, neither
                // branch below acts on the line.
                var promoshowdly = promo.PromoShowDlyList.Where(x => x.Dlyorder == item.PromoDlyOrder).FirstOrDefault();
                // In the giveaway pass, a gift that carries no rule order fails the check.
                if (checksign == "giveaway" && string.IsNullOrEmpty(item.PromoDlyOrder))
                {
                    result = false;
                    break;
                }
                //满数量xn，赠商品
                if (promoshowdly != null && promo.Type == (int)PromoType.OverNum)
                {
                    // Counterpart lines of the same promotion and rule. In the giveaway pass, paid
                    // lines already credited by the promo pass are excluded.
                    if (checksign == "giveaway")
                        unpromogivelist = unpromptypelist.Where(x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder && !promogivelist.Contains(x)).ToList();
                    else
                        unpromogivelist = unpromptypelist.Where(x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder).ToList();

                    var unpromogivenum = unpromogivelist == null ? 0 : unpromogivelist.Sum(s => s.Count);
                    var promonum = promptypelist.Where(x => x.PromoVchCode == item.PromoVchCode).Sum(s => s.Count);
                    if (checksign == "promo")
                    {
                        // Reaching Num with more gifts than GiveawayNum fails. A line whose own
                        // Count meets Num with gifts within the limit is credited: it goes into
                        // promogivelist and its gifts into givelist. For example, Num 3 and
                        // GiveawayNum 1 fail with 4 units and 2 gifts, and credit a 4-unit line
                        // with 1 gift.
                        if (promonum >= promoshowdly.Num && unpromogivenum > promoshowdly.GiveawayNum)
                        {
                            result = false;
                            break;
                        }
                        else if (item.Count >= promoshowdly.Num && unpromogivenum <= promoshowdly.GiveawayNum)
                        {
                            promogivelist.Add(item);
                            givelist.AddRange(unpromogivelist);
                        }
                        else
                        { }
                    }
                    else
                    {
                        // In the giveaway pass, a gift with no uncredited paid line of its rule
                        // fails.
                        if (unpromogivenum == 0)
                        {
                            result = false;
                            break;
                        }
                    }
                    
                }
                //买满xx元，赠
                if (promoshowdly != null && promo.Type == (int)PromoType.OverTotal)
                {
                    if (checksign == "giveaway")
                        unpromogivelist = unpromptypelist.Where(x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder && !promogivelist.Contains(x)).ToList();
                    else
                        unpromogivelist = unpromptypelist.Where(x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder).ToList();

                    var unpromogivenum = unpromogivelist == null ? 0 : unpromogivelist.Sum(s => s.Count);
                    var promonum = promptypelist.Where(x => x.PromoVchCode == item.PromoVchCode).Sum(s => s.Count);
                    // As in the quantity case, a leftover gift with no uncredited paid line of its
                    // rule fails.
                    if (checksign == "giveaway" && unpromogivenum == 0)
                    {
                        result = false;
                        break;
                    }
                    if (checksign == "promo")
                    {
                        // The amount test multiplies this line's Price by the units of all
                        // promoted lines sharing its promotion code. For example, Price 20 and 5
                        // units meet a Total of 100; the gift count then decides between failing
                        // and crediting.
                        if (item.Price * promonum >= promoshowdly.Total && unpromogivenum > promoshowdly.GiveawayNum)
                        {
                            result = false;
                            break;
                        }
                        else if (item.Price * promonum >= promoshowdly.Total && unpromogivenum <= promoshowdly.GiveawayNum)
                        {
                            promogivelist.Add(item);
                            givelist.AddRange(unpromogivelist);
                        }
                        else
                        {

                        }
                    }
                    else
                    { 
                    }
                }
            }
        }
      
    }
}
