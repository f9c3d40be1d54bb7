/*
 * Promotion kinds; OverNumPromo sets OverNum as its base PromoType.
 */
namespace Welrera.Retail.ErpPromo.Entity
{
    public enum ErpPromoType : int
    {
        SpecialPrice = 1,
        OverTotal = 2,
        OverNum = 3,
    }

}
