/*
 * Picks the result handler that turns a chosen promotion tier into a PromoResult. It goes through
 * the types in this factory's assembly, creates an instance of each type that implements
 * IErpPromoResult, and reads that instance's PromoResultType. It returns the first instance whose
 * type equals the requested one. If no handler matches, it returns null, and OverTotalPromo then
 * fails when it calls OperateOnResultType on that null.
 */
using System;
using System.Linq;
using Welrera.Retail.ErpPromo.Entity;
namespace Welrera.Retail.ErpPromo
{
    public class ErpPromoResultFac
    {
        public static IErpPromoResult CreatePromoResult(ErpPromoResultType resultType)
        {
            var f = new ErpPromoResultFac();
            // The instance exists only so GetType can reach the assembly that holds this factory.
            var types = f.GetType().Assembly.GetTypes();
            IErpPromoResult promoResultType = null;
            foreach (var type in types)
            {
                var inters = type.GetInterfaces();
                if (inters.Count() < 1)
                    continue; ;

                var bln = false;
                foreach (var item in inters)
                {
                    if (item == typeof(IErpPromoResult))
                    {
                        bln = true;
                    }
                }
                if (bln)
                {
                    // A handler is created just to read its PromoResultType, so every
                    // IErpPromoResult class it tries needs a parameterless constructor.
                    var promoResult = (IErpPromoResult)Activator.CreateInstance(type);
                    if (resultType == promoResult.PromoResultType)
                    {
                        promoResultType = promoResult;
                        break;
                    }
                }
            }
            // Every call creates handlers afresh and caches nothing, so OverTotalPromo gets a new
            // handler each time.
            return promoResultType;
        }
    }
}
