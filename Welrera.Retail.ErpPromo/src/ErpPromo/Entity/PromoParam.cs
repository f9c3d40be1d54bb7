/*
 * Options carried through one promotion calculation; OverNumPromo also writes its qualifying
 * subtotal and base-unit quantity into PromoCalcTotal and PromoCalcNum before calling the result
 * handler.
 */
namespace Welrera.Retail.ErpPromo.Entity
{
    public class PromoParam
    {
        public decimal VipDiscount { get; set; }
        //是否是会员
        public bool HasVip { get; set; }

        public bool isEnableSerialNo { get; set; }
        public bool isCumulation { get; set; }
        public bool IsSumPromo { get; set; }
        /// <summary>
        /// When false, a VIP buyer's items whose Discount equals VipDiscount are priced
        /// undiscounted for promotion.
        /// </summary>
        internal bool VipDiscountSum { get;  set; }
        internal decimal PromoCalcTotal { get; set; }
        public PromotionRuleDto promo { get; set; }
        internal decimal PromoCalcNum { get; set; }
    }

}
