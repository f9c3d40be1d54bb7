/*
 * Computes a PromoResult for one chosen way; ErpPromoResultFac returns the implementation matching
 * the rule's WayType.
 */
using System.Collections.Generic;
using Welrera.Retail.ErpPromo.Entity;


namespace Welrera.Retail.ErpPromo
{
    public interface IErpPromoResult
    {
        ErpPromoResultType PromoResultType { get; }
        PromoResult OperateOnResultType(PromotionWayDto way, IList<PromoPtypeEntity> ptypeEntityList, PromoParam param);
    }
}
