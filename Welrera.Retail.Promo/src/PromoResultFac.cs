/*
 * Finds the promotion-result plugin for a requested result type. Each type in this assembly that
 * implements IPromoResult is instantiated in GetTypes order, and the first one whose
 * PromoResultType equals the request is returned. The result is null when none matches.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Entity.Enum;
using System;
using System.Linq;

namespace Welrera.Retail.Promo
{
    public class PromoResultFac
    {
        public static IPromoResult CreatePromoResult(PromoResultType resultType)
        {
            // The instance is made only to reach this assembly.
            PromoResultFac prf = new PromoResultFac();
            Type[] types = prf.GetType().Assembly.GetTypes();
            IPromoResult prn = null;
            foreach (Type type in types)
            {
                Type[] interfaces = type.GetInterfaces();
                if (interfaces.Count() < 1)
                {
                    continue;
                }
                Boolean flag = false;
                foreach (Type t in interfaces)
                {
                    if (t == typeof(IPromoResult))
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    // A candidate must be built before its PromoResultType can be read, so every
                    // type checked before the match is also constructed and then dropped.
                    IPromoResult pr = (IPromoResult)Activator.CreateInstance(type);
                    if (resultType == pr.PromoResultType)
                    {
                        prn = pr;
                        break;
                    }
                }
            }
            return prn;
        }
    }
}
