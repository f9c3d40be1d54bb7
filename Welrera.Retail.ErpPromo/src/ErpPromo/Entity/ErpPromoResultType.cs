/*
 * Result kinds a promotion way produces; OverNumPromo casts the rule's WayType to this.
 */
namespace Welrera.Retail.ErpPromo.Entity
{
    public enum ErpPromoResultType
    {
        Remind = 1,
        Discount = 2,
        Minus = 3,
    }
}
