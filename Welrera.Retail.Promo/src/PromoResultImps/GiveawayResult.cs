/*
 * Applies giveaway promotion results to the lines of a sale, and checks before the sale goes on
 * that giveaway lines still match their promotion rules. OperateOnResultType reprices lines,
 * gathers the promotion's qualifying lines and picks a detail rule by count (OverNum) or by amount
 * (OverTotal). It then turns a matching line into a giveaway through ChangeRuesltValue, or stamps
 * rule order numbers through the flag and refresh helpers. Qualifying lines marked
 * IsSatisfyGiveaway are kept out of later conversion. ChcekGiveaway runs two passes of
 * InnerCheckAway that share the static promogivelist and givelist, so the first pass must finish
 * before the second reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Enum;
using Welrera.Retail.Services.Core.Biz;
using Castle.DynamicProxy;
using GalaSoft.MvvmLight;

namespace Welrera.Retail.Promo.PromoResultImps
{
    /// <summary>
    /// Acts as the giveaway implementation of IPromoResult, reports itself as a promotion business
    /// plugin, and also serves as a Castle interceptor. Line items are changed in place: prices,
    /// counts, flags and promotion bindings on PtypeShowEntity objects are set directly in the
    /// lists passed in.
    /// </summary>
    public class GiveawayResult : IPromoResult, IBusinessPlugin, IInterceptor
    {
        /// <summary>
        /// Qualifying lines that the first check pass matched with their giveaways. Being static,
        /// it is shared by every instance and replaced each time ChcekGiveaway starts.
        /// </summary>
        public static List<PtypeShowEntity> promogivelist = null;
        /// <summary>
        /// Giveaway lines matched by the first check pass; the second pass checks only giveaway
        /// lines absent from this list.
        /// </summary>
        public static List<PtypeShowEntity> givelist = null;

        /// <summary>
        /// Identifies this handler as the giveaway result type.
        /// </summary>
        public PromoResultType PromoResultType
        {
            get { return PromoResultType.Giveaway; }
        }

        /// <summary>
        /// Fixed display name returned for this result type.
        /// </summary>
        public string Name
        {
            get { return "赠送"; }
        }

        public BusinessPluginType Type
        {
            get { return BusinessPluginType.Promotion; }
        }

        /// <summary>
        /// No view model setup is done; the call is accepted and ignored.
        /// </summary>
        public void Init(ViewModelBase viewModel)
        {
        }

        /// <summary>
        /// Adds no behavior around intercepted calls; each one runs its target unchanged.
        /// </summary>
        public void Intercept(IInvocation invocation)
        {
            invocation.Proceed();
        }

        /// <summary>
        /// Applies one giveaway rule (dly) of promotion promo to the sale. ptypeEntityList holds
        /// the lines to reprice, ptypeEntityListall the whole sale, and ptype, when given, the line
        /// just added or changed; orderPromoPreferences is not read here. promo and
        /// ptypeEntityListall must be supplied whenever ptypeEntityList is non-empty. With ptype
        /// null the method only flags and numbers lines and tries each tier in turn. With ptype set
        /// it looks for a tier whose giveaway is that item and converts a line of it.
        /// </summary>
        public void OperateOnResultType(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1M, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            // An empty or missing working list leaves every line untouched.
            if (ptypeEntityList == null || !Enumerable.Any<PtypeShowEntity>(ptypeEntityList))
                return;
            foreach (PtypeShowEntity ptypeShowEntity in ptypeEntityList)
            {
                // Giveaway lines keep their own discount, and all others take the member discount
                // before unit and line totals are recomputed. Example: Price 20, vipdiscount 0.9
                // and Count 3 give JPrice 18 and LightTotal 54.
                if (!ptypeShowEntity.IsGiveaway)
                    ptypeShowEntity.Discount = vipdiscount;
                ptypeShowEntity.JPrice = ptypeShowEntity.Price * ptypeShowEntity.Discount;
                ptypeShowEntity.LightTotal = ptypeShowEntity.JPrice * ptypeShowEntity.Count;
            }
            // Qualifying lines are the non-giveaway lines bound to this promotion's voucher code;
            // their total count or amount decides which tier applies.
            List<PtypeShowEntity> promoPtypes = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == dly.Vchcode && !x.IsGiveaway), o => o.Count));
            if (promo.Type == (int)PromoType.OverNum)
            {
                // Total purchased quantity across qualifying lines, e.g. lines of 2 and 3 units
                // give 5.
                decimal prmoentitynum = promoPtypes == null ? 0M : Enumerable.Sum(promoPtypes, s => s.Count);
                // Only tiers whose Num does not exceed the current rule's Num are candidates,
                // highest first, so the first match found is the largest tier reached.
                List<PromotionDlyShowEntity> sendrules = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(promo.PromoShowDlyList, x => x.Num <= dly.Num), x => x.Num));
                if (ptype != null)
                {
                    // Below the current rule's threshold no giveaway is made, but the qualifying
                    // lines are still flagged and stamped with this rule's order.
                    if (prmoentitynum < dly.Num)
                    {
                        GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                        return;
                    }
                    PromotionDlyShowEntity orignentity = null;
                    // When the added item is itself a qualifying line, its units count toward the
                    // total, so the tier's Num must be strictly below the total; otherwise
                    // equality is enough. Example: with a total of 3, a tier with Num 3 is chosen
                    // only if ptype is not among the qualifying lines.
                    if (promoPtypes != null && Enumerable.ToList(Enumerable.Where(promoPtypes, x => x.Id == ptype.Id)).Count > 0)
                        orignentity = Enumerable.FirstOrDefault(Enumerable.Where(sendrules, x => x.GiveawayId == ptype.Id && x.Num < prmoentitynum));
                    else
                        orignentity = Enumerable.FirstOrDefault(Enumerable.Where(sendrules, x => x.GiveawayId == ptype.Id && x.Num <= prmoentitynum));
                    // No tier for this item is reached. The qualifying lines are flagged, and if
                    // no candidate tier gives this item at all, conversion is tried for the other
                    // tiers in order.
                    if (orignentity == null)
                    {
                        GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                        if (Enumerable.ToList(Enumerable.Where(sendrules, x => x.GiveawayId == ptype.Id)).Count == 0)
                            this.refreshsendinfo(ptypeEntityListall, sendrules);
                        return;
                    }
                    // Converts an existing line into a giveaway. When no line fits the remaining
                    // quota, the giveaway lines already present are repriced to the current rule
                    // instead.
                    if (!this.ChangeRuesltValue(ptypeEntityListall, orignentity, false))
                    {
                        GiveawayResult.Refreshsendlisttodly(ptypeEntityListall, dly);
                        return;
                    }
                }
                else
                {
                    // Without a specific line, existing giveaway lines get rule orders and one
                    // conversion is tried across the tiers. The flags are set first so the
                    // qualifying lines cannot themselves be picked as giveaway candidates.
                    GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                    this.loadbillsetdlyorders(ptypeEntityListall, sendrules);
                    this.refreshsendinfo(ptypeEntityListall, sendrules);
                }
            }
            // Any promotion type other than OverTotal ends here, including OverNum after its
            // branch above.
            if (promo.Type != (int)PromoType.OverTotal)
                return;
            // The qualifying amount uses list price times count, not the discounted JPrice; e.g. 2
            // × 30 plus 1 × 40 gives 100.
            decimal prmoentitytotal = promoPtypes == null ? 0M : Enumerable.Sum(promoPtypes, s => s.Price * s.Count);
            // Candidate tiers are those whose Total does not exceed the current rule's Total,
            // largest first.
            List<PromotionDlyShowEntity> totalsendrules = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(promo.PromoShowDlyList, x => x.Total <= dly.Total), x => x.Total));
            if (ptype != null)
            {
                if (prmoentitytotal < dly.Total)
                {
                    GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                    return;
                }
                PromotionDlyShowEntity dlyorder = null;
                // If the added item is a qualifying line, one unit of its price is taken off
                // before comparing. Example: with a qualifying amount of 120 and a ptype price of
                // 30, only tiers with Total at most 90 match.
                if (promoPtypes != null && Enumerable.ToList(Enumerable.Where(promoPtypes, x => x.Id == ptype.Id)).Count > 0)
                    dlyorder = Enumerable.FirstOrDefault(Enumerable.Where(totalsendrules, x => x.GiveawayId == ptype.Id && x.Total <= prmoentitytotal - ptype.Price));
                else
                    dlyorder = Enumerable.FirstOrDefault(Enumerable.Where(totalsendrules, x => x.GiveawayId == ptype.Id && x.Total <= prmoentitytotal));
                // Same handling as the count branch: flag the lines, then try every tier when no
                // tier names this item.
                if (dlyorder == null)
                {
                    GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                    if (Enumerable.ToList(Enumerable.Where(totalsendrules, x => x.GiveawayId == ptype.Id)).Count == 0)
                        this.refreshsendinfo(ptypeEntityListall, totalsendrules);
                }
                else
                {
                    // On failure the existing giveaways of this item are repriced under the
                    // current rule.
                    if (!this.ChangeRuesltValue(ptypeEntityListall, dlyorder, false))
                        GiveawayResult.Refreshsendlisttodly(ptypeEntityListall, dly);
                }
            }
            else
            {
                // Without a specific line, numbering and a tiered conversion attempt run the same
                // way as for counts.
                GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, dly);
                this.loadbillsetdlyorders(ptypeEntityListall, totalsendrules);
                this.refreshsendinfo(ptypeEntityListall, totalsendrules);
            }
        }

        /// <summary>
        /// Reprices the giveaway lines of a rule's item to the rule's GiveawayPrice and stamps its
        /// Dlyorder on them. The qualifying lines get the same Dlyorder only when at least one such
        /// giveaway line exists, so a rule with no giveaway lines leaves their numbering alone.
        /// </summary>
        private static void Refreshsendlisttodly(IList<PtypeShowEntity> ptypeEntityListall, PromotiondlyEntity sendruleforptype)
        {
            List<PtypeShowEntity> list = Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.Id == sendruleforptype.GiveawayId && x.PromoVchCode == sendruleforptype.Vchcode && x.IsGiveaway));
            foreach (PtypeShowEntity ptypeShowEntity in list)
            {
                ptypeShowEntity.PromoDlyOrder = sendruleforptype.Dlyorder;
                ptypeShowEntity.Price = sendruleforptype.GiveawayPrice;
                ptypeShowEntity.Count = ptypeShowEntity.Count;
                // Discount is kept as it is, so the line total becomes GiveawayPrice × Discount ×
                // Count.
                ptypeShowEntity.JPrice = ptypeShowEntity.Price * ptypeShowEntity.Discount;
                ptypeShowEntity.lightTotal = ptypeShowEntity.JPrice * ptypeShowEntity.Count;
            }
            if (0 >= list.Count)
                return;
            foreach (PtypeShowEntity ptypeShowEntity in Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == sendruleforptype.Vchcode && !x.IsGiveaway), o => o.Count)))
                ptypeShowEntity.PromoDlyOrder = sendruleforptype.Dlyorder;
        }

        /// <summary>
        /// Tries the rules in the given order, which callers sort from the highest threshold down,
        /// and stops at the first one that converts a line; no later rule is tried after a success.
        /// </summary>
        private void refreshsendinfo(IList<PtypeShowEntity> ptypeEntityListall, List<PromotionDlyShowEntity> sendrule)
        {
            foreach (PromotionDlyShowEntity sendruleforptype in sendrule)
            {
                if (this.ChangeRuesltValue(ptypeEntityListall, sendruleforptype, true))
                    break;
            }
        }

        /// <summary>
        /// Turns one line of the rule's giveaway item into a giveaway for this promotion, and
        /// returns false without changing anything when no candidate fits. With ischangecount the
        /// search is wider and may reuse a line already bound to this promotion; otherwise only a
        /// purchased line is taken.
        /// </summary>
        private bool ChangeRuesltValue(IList<PtypeShowEntity> ptypeEntityListall, PromotionDlyShowEntity sendruleforptype, bool ischangecount)
        {
            PtypeShowEntity ptypeShowEntity1 = null;
            // Existing giveaway lines are captured before any conversion. As a result,
            // oldsendcount leaves out the line about to be converted, and the repricing loop below
            // does not touch it.
            List<PtypeShowEntity> tobeAppliedPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.Id == sendruleforptype.GiveawayId && x.PromoVchCode == sendruleforptype.Vchcode && x.IsGiveaway));
            decimal oldsendcount = Enumerable.Sum(tobeAppliedPtypes, x => x.Count);
            if (ischangecount)
            {
                // Candidates are unit-1 lines of the giveaway item that are not flagged as
                // satisfying a promotion, largest count first.
                List<PtypeShowEntity> ratiolist = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.Id == sendruleforptype.GiveawayId && !x.IsSatisfyGiveaway && x.Unit == 1), x => x.Count));
                // Drops lines that are giveaways of another promotion; unbound lines, lines of
                // this promotion and purchased lines of other promotions remain.
                ratiolist = Enumerable.ToList(Enumerable.Where(ratiolist, x => !(x.PromoVchCode != sendruleforptype.Vchcode && x.PromoVchCode != null) || x.PromoVchCode != null && !x.IsGiveaway));
                // The first choice is a line not yet given away whose count fits the remaining
                // quota. Example: GiveawayNum 3 with 1 unit already given leaves room for a count
                // of 2 or less.
                ptypeShowEntity1 = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(ratiolist, x => x.Count <= sendruleforptype.GiveawayNum - oldsendcount && (x.PromoVchCode == null || x.PromoVchCode != null && !x.IsGiveaway)), x => x.Count));
                // The fallback ignores what was already given and takes a line bound to this
                // promotion whose count fits the whole quota.
                if (ptypeShowEntity1 == null)
                    ptypeShowEntity1 = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(ratiolist, x => x.Count <= sendruleforptype.GiveawayNum && x.PromoVchCode == sendruleforptype.Vchcode), x => x.Count));
            }
            else
            {
                // Takes the largest purchased, unflagged unit-1 line of the giveaway item whose
                // count fits the remaining quota (GiveawayNum minus the existing giveaway count).
                ptypeShowEntity1 = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.Id == sendruleforptype.GiveawayId && !x.IsGiveaway && (x.PromoVchCode == sendruleforptype.Vchcode || x.PromoVchCode == null || x.PromoVchCode != null && !x.IsGiveaway && !x.IsSatisfyGiveaway) && (!x.IsSatisfyGiveaway && x.Count <= sendruleforptype.GiveawayNum - oldsendcount) && x.Unit == 1), x => x.Count));
            }
            if (ptypeShowEntity1 != null)
            {
                // Conversion sets the price factor to 1, uses the rule's giveaway price and
                // recomputes totals. It also adds the comment prefix to PromoName, binds the line
                // to this promotion and rule, and marks it as a giveaway.
                ptypeShowEntity1.Discount = Decimal.One;
                ptypeShowEntity1.Price = sendruleforptype.GiveawayPrice;
                ptypeShowEntity1.Count = ptypeShowEntity1.Count;
                ptypeShowEntity1.JPrice = ptypeShowEntity1.Price * ptypeShowEntity1.Discount;
                ptypeShowEntity1.lightTotal = ptypeShowEntity1.JPrice * ptypeShowEntity1.Count;
                ptypeShowEntity1.PromoName = PromoUtils.AddCommentPrefix("赠送商品", ptypeShowEntity1.PromoName);
                ptypeShowEntity1.PromoVchCode = sendruleforptype.Vchcode;
                ptypeShowEntity1.PromoDlyOrder = sendruleforptype.Dlyorder;
                ptypeShowEntity1.IsCombos = false;
                ptypeShowEntity1.IsGiveaway = true;
            }
            else
                return false;
            // Earlier giveaways of the same item are brought to the same price and rule order.
            foreach (PtypeShowEntity ptypeShowEntity2 in tobeAppliedPtypes)
            {
                ptypeShowEntity2.PromoDlyOrder = sendruleforptype.Dlyorder;
                ptypeShowEntity2.Price = sendruleforptype.GiveawayPrice;
                ptypeShowEntity2.Count = ptypeShowEntity2.Count;
                ptypeShowEntity2.JPrice = ptypeShowEntity2.Price * ptypeShowEntity2.Discount;
                ptypeShowEntity2.lightTotal = ptypeShowEntity2.JPrice * ptypeShowEntity2.Count;
            }
            // Qualifying lines are flagged so later calls do not pick them as giveaway candidates.
            GiveawayResult.AddSatosfyGiveawayflag(ptypeEntityListall, sendruleforptype);
            return true;
        }

        /// <summary>
        /// Marks each qualifying line of the rule's promotion with the rule's Dlyorder and sets
        /// IsSatisfyGiveaway. ChangeRuesltValue and OperateOnResultTypeOld filter on that flag to
        /// keep these lines from being converted.
        /// </summary>
        private static void AddSatosfyGiveawayflag(IList<PtypeShowEntity> ptypeEntityListall, PromotiondlyEntity sendruleforptype)
        {
            List<PtypeShowEntity> list1 = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == sendruleforptype.Vchcode && !x.IsGiveaway), o => o.Count));
            foreach (PtypeShowEntity ptypeShowEntity in list1)
            {
                ptypeShowEntity.PromoDlyOrder = sendruleforptype.Dlyorder;
                ptypeShowEntity.IsSatisfyGiveaway = true;
            }
        }

        /// <summary>
        /// Applies each rule in list order. Because loadbillsetdlyorder only fills empty Dlyorder
        /// values, the first rule in the list that names an item decides the order for that item's
        /// giveaway lines.
        /// </summary>
        private void loadbillsetdlyorders(IList<PtypeShowEntity> ptypeEntityListall, List<PromotionDlyShowEntity> sendrule)
        {
            foreach (PromotionDlyShowEntity sendruleforptype in sendrule)
                this.loadbillsetdlyorder(ptypeEntityListall, sendruleforptype);
        }

        /// <summary>
        /// Stamps the rule's Dlyorder on this promotion's giveaway lines that have no order yet and
        /// whose item is the rule's giveaway item.
        /// </summary>
        private void loadbillsetdlyorder(IList<PtypeShowEntity> ptypeEntityListall, PromotiondlyEntity sendruleforptype)
        {
            foreach (PtypeShowEntity ptypeShowEntity in Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == sendruleforptype.Vchcode && x.IsGiveaway && string.IsNullOrEmpty(x.PromoDlyOrder))))
            {
                if (ptypeShowEntity.Id == sendruleforptype.GiveawayId)
                    ptypeShowEntity.PromoDlyOrder = sendruleforptype.Dlyorder;
            }
        }

        /// <summary>
        /// Single-pass form of giveaway application, taking the same parameters as
        /// OperateOnResultType. It may swap dly for a lower tier of the same item and then find one
        /// base line to convert. When existing giveaways already reach the quota, it adjusts or
        /// clamps them instead.
        /// </summary>
        public void OperateOnResultTypeOld(PromotiondlyEntity dly, IList<PtypeShowEntity> ptypeEntityList, IDictionary<string, PromotiondlyEntity> orderPromoPreferences, decimal vipdiscount = 1M, IList<PtypeShowEntity> ptypeEntityListall = null, PromotionShowEntity promo = null, PtypeShowEntity ptype = null)
        {
            if (ptypeEntityList == null || !Enumerable.Any<PtypeShowEntity>(ptypeEntityList))
                return;
            foreach (PtypeShowEntity ptypeShowEntity1 in ptypeEntityList)
            {
                if (!ptypeShowEntity1.IsGiveaway)
                    ptypeShowEntity1.Discount = vipdiscount;
                ptypeShowEntity1.JPrice = ptypeShowEntity1.Price * ptypeShowEntity1.Discount;
                ptypeShowEntity1.LightTotal = ptypeShowEntity1.JPrice * ptypeShowEntity1.Count;
            }
            List<PtypeShowEntity> promoPtypes = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == dly.Vchcode && !x.IsGiveaway), o => o.Count));
            // Count and list-price amount of the qualifying lines, used by the count and amount
            // branches respectively.
            decimal prmoentitynum = promoPtypes == null ? 0M : Enumerable.Sum(promoPtypes, s => s.Count);
            decimal prmoentitytotal = promoPtypes == null ? 0M : Enumerable.Sum(promoPtypes, s => s.Price * s.Count);
            List<PtypeShowEntity> giveawayPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.Id == dly.GiveawayId && x.PromoVchCode == dly.Vchcode && x.IsGiveaway));
            // Units already given away for this rule's item under this promotion.
            decimal prmogiveawaylistbasenum = giveawayPtypes == null ? 0M : Enumerable.Sum(giveawayPtypes, x => x.Count);
            // Lines of the giveaway item that are either unbound or already giveaways of this
            // promotion; a count of zero allows a tier switch below even when the item differs.
            int giveawayptypecount = Enumerable.Count(Enumerable.Where(ptypeEntityListall, x => x.Id == dly.GiveawayId && (string.IsNullOrEmpty(x.PromoVchCode) || x.PromoVchCode == dly.Vchcode && x.IsGiveaway)));
            PtypeShowEntity basePtype = null;
            // The item searched for defaults to the rule's giveaway, but becomes the added line's
            // item whenever some tier of the promotion gives that item.
            string findptypeid = dly.GiveawayId;
            if (ptype != null && Enumerable.ToList(Enumerable.Where(promo.PromoShowDlyList, x => x.GiveawayId == ptype.Id)).Count > 0)
                findptypeid = ptype.Id;
            if (prmoentitynum >= dly.Num && promo.Type == (int)PromoType.OverNum)
            {
                // Looks at the next lower count tier for the same item. It is kept only if its
                // quota is not yet filled and the qualifying count equals the current rule's Num
                // exactly.
                PromotionDlyShowEntity previouspromo = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(promo.PromoShowDlyList, x => x.Num < dly.Num && x.GiveawayId == findptypeid), x => x.Num));
                if (previouspromo != null && (previouspromo.GiveawayNum <= prmogiveawaylistbasenum || prmoentitynum > dly.Num))
                    previouspromo = null;
                if (previouspromo != null)
                {
                    decimal previousdlynum = previouspromo.Num;
                    decimal previousdlygiveawaynum = previouspromo.GiveawayNum;
                    // A lower tier is usable when its giveaway item is in the promotion plan or
                    // the promotion covers all items, and its quota is not yet filled.
                    bool isrightrule = Enumerable.ToList(Enumerable.Where(promo.PromoShowPlanList, x => x.PtypeId == previouspromo.GiveawayId)).Count > 0;
                    if (promo.AllPtype)
                        isrightrule = true;
                    if (isrightrule && prmogiveawaylistbasenum >= previousdlygiveawaynum)
                        isrightrule = false;
                    // Switches to the lower tier when one unit fewer still reaches it. Example:
                    // with tiers of Num 2 and Num 3, dly at Num 3 and 3 qualifying units, 3 − 1 =
                    // 2 meets the Num 2 tier. dly becomes that tier and the existing giveaway
                    // count is recomputed for it.
                    if (prmoentitynum - Decimal.One >= previousdlynum && isrightrule && (findptypeid == previouspromo.GiveawayId || giveawayptypecount == 0))
                    {
                        dly = previouspromo;
                        giveawayPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.Id == findptypeid && x.PromoVchCode == dly.Vchcode && x.IsGiveaway));
                        prmogiveawaylistbasenum = giveawayPtypes == null ? 0M : Enumerable.Sum(giveawayPtypes, x => x.Count);
                    }
                }
                // A zero Num is raised to 1 on the rule object itself, so any later use of that
                // object sees the change.
                if (dly.Num == 0M)
                    dly.Num = Decimal.One;
                // Exactly meeting the tier flags the qualifying lines so they are not picked as
                // the base line.
                if (prmoentitynum == dly.Num)
                {
                    foreach (PtypeShowEntity ptypeShowEntity in promoPtypes)
                        ptypeShowEntity.IsSatisfyGiveaway = true;
                }
                // The base line is a purchased, unflagged unit-1 line of the item that fits the
                // remaining quota; the fallback also accepts such a line already bound to this
                // promotion, giveaway or not.
                basePtype = Enumerable.FirstOrDefault(Enumerable.Where(ptypeEntityListall, x => x.Id == findptypeid && !x.IsGiveaway && !x.IsSatisfyGiveaway && x.Count <= dly.GiveawayNum - prmogiveawaylistbasenum && x.Unit == 1));
                if (basePtype == null)
                    basePtype = Enumerable.FirstOrDefault(Enumerable.Where(ptypeEntityListall, x => x.Id == findptypeid && x.PromoVchCode == dly.Vchcode && !x.IsSatisfyGiveaway && x.Count <= dly.GiveawayNum - prmogiveawaylistbasenum && x.Unit == 1));
            }
            if (prmoentitytotal >= dly.Total && promo.Type == (int)PromoType.OverTotal)
            {
                // Unit price of the item comes from its largest qualifying line, is replaced by
                // the added line's price when one is given, and is zero when neither exists.
                PtypeShowEntity basemallptype = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(promoPtypes, x => x.Id == findptypeid), x => x.Count));
                decimal mallptypeprice = basemallptype == null ? 0M : basemallptype.Price;
                if (ptype != null)
                    mallptypeprice = ptype.Price;
                PromotionDlyShowEntity previouspromo = Enumerable.FirstOrDefault(Enumerable.OrderByDescending(Enumerable.Where(promo.PromoShowDlyList, x => x.Total < dly.Total && x.GiveawayId == findptypeid), x => x.Total));
                // The lower amount tier is dropped when its quota is already met. It is also
                // dropped when the added line is the current rule's item and the amount exceeds
                // the current Total by more than one unit price.
                if (previouspromo != null && previouspromo.GiveawayNum <= prmogiveawaylistbasenum || ptype != null && ptype.Id == dly.GiveawayId && prmoentitytotal > dly.Total + mallptypeprice)
                    previouspromo = null;
                if (previouspromo != null)
                {
                    decimal previousdlytotal = previouspromo.Total;
                    decimal previousdlygiveawaynum = previouspromo.GiveawayNum;
                    bool isrightrule = true;
                    if (promo.AllPtype)
                        isrightrule = true;
                    if (isrightrule && prmogiveawaylistbasenum >= previousdlygiveawaynum)
                        isrightrule = false;
                    // Switches when the amount minus one unit still reaches the lower tier's
                    // Total, then recomputes the existing giveaway count.
                    if (isrightrule && prmoentitytotal - mallptypeprice >= previousdlytotal && (giveawayptypecount == 0 || findptypeid == previouspromo.GiveawayId))
                    {
                        dly = previouspromo;
                        giveawayPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityListall, x => x.Id == findptypeid && x.PromoVchCode == dly.Vchcode && x.IsGiveaway));
                        prmogiveawaylistbasenum = giveawayPtypes == null ? 0M : Enumerable.Sum(giveawayPtypes, x => x.Count);
                    }
                }
                // After a switch, qualifying lines are flagged only when the lower Total lies from
                // the amount minus two units up to below the amount minus one unit. Example:
                // amount 100, unit price 20 and Total 70 fall within [60, 80), so they are
                // flagged. Without a switch they are flagged when the current Total is above both
                // figures, e.g. Total 90 against 80 and 60.
                if (dly == previouspromo)
                {
                    if (dly.Total < prmoentitytotal - mallptypeprice && dly.Total >= prmoentitytotal - mallptypeprice * new Decimal(2))
                    {
                        foreach (PtypeShowEntity ptypeShowEntity in promoPtypes)
                            ptypeShowEntity.IsSatisfyGiveaway = true;
                    }
                }
                else if (dly.Total > prmoentitytotal - mallptypeprice && dly.Total > prmoentitytotal - mallptypeprice * new Decimal(2))
                {
                    foreach (PtypeShowEntity ptypeShowEntity in promoPtypes)
                        ptypeShowEntity.IsSatisfyGiveaway = true;
                }
                // Unlike the count branch, any item named as a giveaway by any tier of the
                // promotion may serve as the base line.
                basePtype = Enumerable.FirstOrDefault(Enumerable.Where(ptypeEntityListall, x => Enumerable.Contains(Enumerable.Select(promo.PromoShowDlyList, s => s.GiveawayId), x.Id) && !x.IsGiveaway && !x.IsSatisfyGiveaway && x.Count <= dly.GiveawayNum - prmogiveawaylistbasenum && x.Unit == 1));
                if (basePtype == null)
                    basePtype = Enumerable.FirstOrDefault(Enumerable.Where(ptypeEntityListall, x => Enumerable.Contains(Enumerable.Select(promo.PromoShowDlyList, s => s.GiveawayId), x.Id) && x.PromoVchCode == dly.Vchcode && !x.IsSatisfyGiveaway && x.Count <= dly.GiveawayNum - prmogiveawaylistbasenum && x.Unit == 1));
            }
            // Existing giveaways already reach the quota, so no new line is converted; a count
            // above the quota also flags the qualifying lines.
            if (prmogiveawaylistbasenum >= dly.GiveawayNum)
            {
                if (prmogiveawaylistbasenum > dly.GiveawayNum)
                {
                    foreach (PtypeShowEntity ptypeShowEntity in Enumerable.Where(promoPtypes, x => !x.IsGiveaway))
                        ptypeShowEntity.IsSatisfyGiveaway = true;
                }
                // Only the first giveaway line with IsInOperation is adjusted; the rest are
                // counted as fixed.
                PtypeShowEntity existinggiveaway = Enumerable.FirstOrDefault(Enumerable.Where(giveawayPtypes, x => x.IsInOperation));
                decimal ineligibleexistingnum = Enumerable.Sum(Enumerable.Where(giveawayPtypes, x => !x.IsInOperation), s => s.Count);
                if (existinggiveaway != null)
                {
                    existinggiveaway.Price = dly.GiveawayPrice;
                    // Over quota, the line in operation is cut to the quota minus the fixed lines
                    // and a message is shown. Example: GiveawayNum 2, 3 units on the line in
                    // operation and 1 on other lines gives a new count of 1.
                    if (prmogiveawaylistbasenum > dly.GiveawayNum)
                    {
                        TipMessageManager.ShowMessage("赠品数量不能超过限定数量");
                        existinggiveaway.Count = dly.GiveawayNum - ineligibleexistingnum;
                    }
                    else
                        existinggiveaway.Count = existinggiveaway.Count;
                    existinggiveaway.JPrice = existinggiveaway.Price * existinggiveaway.Discount;
                    existinggiveaway.lightTotal = existinggiveaway.JPrice * existinggiveaway.Count;
                    existinggiveaway.PromoName = PromoUtils.AddCommentPrefix("赠送商品", existinggiveaway.PromoName);
                    existinggiveaway.PromoDlyOrder = dly.Dlyorder;
                    existinggiveaway.PromoVchCode = dly.Vchcode;
                }
                // Qualifying lines take the applied rule's Dlyorder, which may be a lower tier
                // chosen above.
                List<PtypeShowEntity> orderrpromos = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == dly.Vchcode && !x.IsGiveaway), o => o.Count));
                foreach (PtypeShowEntity ptypeShowEntity in orderrpromos)
                    ptypeShowEntity.PromoDlyOrder = dly.Dlyorder;
            }
            else
            {
                // The base line is converted only if its count fits the remaining quota; otherwise
                // nothing is converted, but the qualifying lines are still numbered.
                if (basePtype != null && basePtype.Count <= dly.GiveawayNum - prmogiveawaylistbasenum)
                {
                    basePtype.Discount = Decimal.One;
                    basePtype.Price = dly.GiveawayPrice;
                    basePtype.Count = basePtype.Count;
                    basePtype.JPrice = basePtype.Price * basePtype.Discount;
                    basePtype.lightTotal = basePtype.JPrice * basePtype.Count;
                    basePtype.PromoName = PromoUtils.AddCommentPrefix("赠送商品", basePtype.PromoName);
                    basePtype.PromoVchCode = dly.Vchcode;
                    basePtype.PromoDlyOrder = dly.Dlyorder;
                    basePtype.IsCombos = false;
                    basePtype.IsGiveaway = true;
                }
                List<PtypeShowEntity> orderrpromos = Enumerable.ToList(Enumerable.OrderByDescending(Enumerable.Where(ptypeEntityListall, x => x.PromoVchCode == dly.Vchcode && !x.IsGiveaway), o => o.Count));
                foreach (PtypeShowEntity ptypeShowEntity in orderrpromos)
                    ptypeShowEntity.PromoDlyOrder = dly.Dlyorder;
            }
        }

        /// <summary>
        /// Validates giveaway lines and returns false if any giveaway line lacks a promotion, or if
        /// a reached tier has more giveaways than its GiveawayNum. It also returns false when a
        /// giveaway line has no rule order or no qualifying line left to match. The static lists
        /// are reset here, so calls from any instance share them.
        /// </summary>
        public bool ChcekGiveaway(IList<PtypeShowEntity> ptypeEntityList)
        {
            GiveawayResult.promogivelist = new List<PtypeShowEntity>();
            GiveawayResult.givelist = new List<PtypeShowEntity>();
            bool result = true;
            if (!this.checkIsGift(ptypeEntityList))
                return false;
            // Combo lines are left out of both sides of the check.
            List<PtypeShowEntity> promoPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityList, x => !string.IsNullOrEmpty(x.PromoVchCode) && !x.IsGiveaway && !x.IsCombos));
            List<PtypeShowEntity> giveawayPtypes = Enumerable.ToList(Enumerable.Where(ptypeEntityList, x => !string.IsNullOrEmpty(x.PromoVchCode) && x.IsGiveaway && !x.IsCombos));
            // The first pass walks the qualifying lines and records each one matched with its
            // giveaways.
            GiveawayResult.InnerCheckAway(promoPtypes, giveawayPtypes, "promo", ref result);
            if (result)
            {
                // The second pass checks only the giveaway lines the first pass did not match,
                // against all qualifying lines.
                List<PtypeShowEntity> unpromotableitems = Enumerable.ToList(Enumerable.Where(giveawayPtypes, x => !GiveawayResult.givelist.Contains(x)));
                GiveawayResult.InnerCheckAway(unpromotableitems, promoPtypes, "giveaway", ref result);
            }
            return result;
        }

        /// <summary>
        /// True when no line is a giveaway without a promotion voucher code.
        /// </summary>
        private bool checkIsGift(IList<PtypeShowEntity> ptypeEntityList)
        {
            return Enumerable.ToList(Enumerable.Where(ptypeEntityList, x => string.IsNullOrEmpty(x.PromoVchCode) && x.IsGiveaway)).Count == 0;
        }

        /// <summary>
        /// Checks each line of promptypelist against the lines of unpromptypelist bound to the same
        /// promotion rule. With checksign "promo" the first list holds qualifying lines; with
        /// "giveaway" it holds giveaway lines. The first failure sets result to false and ends the
        /// loop, and nothing here sets it back to true.
        /// </summary>
        private static void InnerCheckAway(List<PtypeShowEntity> promptypelist, List<PtypeShowEntity> unpromptypelist, string checksign, ref bool result)
        {
            // Promotion data is fetched per line through a service object built from the current
            // user's company, token and store.
            PromotionBiz promotionBiz = new PromotionBiz(CurrentAuthHelper.CurrentUser.CompanyID, CurrentAuthHelper.CurrentUser.AuthToken, CurrentAuthHelper.CurrentUser.StoreID, null);
            foreach (PtypeShowEntity ptype in promptypelist)
            {
                PromotionShowEntity promotion = promotionBiz.GetDlyListByVchcodes(ptype.PromoVchCode);
                // When a line's promotion is not a giveaway result, that line is skipped and the
                // remaining lines are still checked.
                if (promotion.ResultType != (int)PromoResultType.Giveaway)
                    continue;
                // The rule is the promotion detail whose Dlyorder matches the line's; with no
                // match, neither type branch runs and the line passes.
                PromotionDlyShowEntity promoshowdly = Enumerable.FirstOrDefault(Enumerable.Where(promotion.PromoShowDlyList, x => x.Dlyorder == ptype.PromoDlyOrder));
                // A giveaway line without a rule order fails the check.
                if (checksign == "giveaway" && string.IsNullOrEmpty(ptype.PromoDlyOrder))
                {
                    result = false;
                    break;
                }
                if (promoshowdly != null && promotion.Type == (int)PromoType.OverNum)
                {
                    List<PtypeShowEntity> items;
                    // In the giveaway pass, qualifying lines already matched in the first pass are
                    // excluded, so each one can back only one set of giveaways.
                    if (checksign == "giveaway")
                        items = Enumerable.ToList(Enumerable.Where(unpromptypelist, x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder && !GiveawayResult.promogivelist.Contains(x)));
                    else
                        items = Enumerable.ToList(Enumerable.Where(unpromptypelist, x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder));
                    // gzAmount is the unit count on the other side for this rule; quotiptypeamount
                    // is the combined count of the checked list's lines under the same promotion.
                    decimal gzAmount = items == null ? 0M : Enumerable.Sum(items, s => s.Count);
                    decimal quotiptypeamount = Enumerable.Sum(Enumerable.Where(promptypelist, x => x.PromoVchCode == ptype.PromoVchCode), s => s.Count);
                    if (checksign == "promo")
                    {
                        // The combined qualifying count reaches the tier but the giveaways exceed
                        // the quota, so the check fails. Example: Num 3, 3 qualifying units,
                        // GiveawayNum 1 and 2 giveaway units.
                        if (quotiptypeamount >= promoshowdly.Num && gzAmount > promoshowdly.GiveawayNum)
                        {
                            result = false;
                            break;
                        }
                        // A single line that meets Num on its own, with giveaways within the
                        // quota, is recorded as matched together with its giveaways.
                        if (ptype.Count >= promoshowdly.Num && gzAmount <= promoshowdly.GiveawayNum)
                        {
                            GiveawayResult.promogivelist.Add(ptype);
                            GiveawayResult.givelist.AddRange(items);
                            continue;
                        }
                    }
                    // A giveaway line with no unmatched qualifying line under the same rule fails.
                    if (checksign == "giveaway" && gzAmount == 0M)
                    {
                        result = false;
                        break;
                    }
                }
                if (promoshowdly != null && promotion.Type == (int)PromoType.OverTotal)
                {
                    List<PtypeShowEntity> items;
                    if (checksign == "giveaway")
                        items = Enumerable.ToList(Enumerable.Where(unpromptypelist, x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder && !GiveawayResult.promogivelist.Contains(x)));
                    else
                        items = Enumerable.ToList(Enumerable.Where(unpromptypelist, x => x.PromoVchCode == promoshowdly.Vchcode && x.PromoDlyOrder == promoshowdly.Dlyorder));
                    decimal gzAmount = items == null ? 0M : Enumerable.Sum(items, s => s.Count);
                    decimal quotiptypeamount = Enumerable.Sum(Enumerable.Where(promptypelist, x => x.PromoVchCode == ptype.PromoVchCode), s => s.Count);
                    // The giveaway pass fails before any amount test when no qualifying line
                    // remains.
                    if (checksign == "giveaway" && gzAmount == 0M)
                    {
                        result = false;
                        break;
                    }
                    if (checksign == "promo")
                    {
                        // The amount is this line's list price times the combined count; e.g.
                        // price 25 and count 4 give 100 against a Total of 100.
                        if (ptype.Price * quotiptypeamount >= promoshowdly.Total && gzAmount > promoshowdly.GiveawayNum)
                        {
                            result = false;
                            break;
                        }
                        // Within the quota, the line and its giveaways are recorded; no continue
                        // is needed because nothing after this block runs for the line.
                        if (ptype.Price * quotiptypeamount >= promoshowdly.Total && gzAmount <= promoshowdly.GiveawayNum)
                        {
                            GiveawayResult.promogivelist.Add(ptype);
                            GiveawayResult.givelist.AddRange(items);
                        }
                    }
                }
            }
        }
    }
}
