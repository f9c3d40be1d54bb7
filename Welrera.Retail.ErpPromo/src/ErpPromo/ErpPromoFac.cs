/*
 * Finds the promotion rule classes in the same assembly as this factory and creates one instance
 * of each. It reflects over every type in that assembly, keeps those that implement IErpPromo, and
 * builds each one with its parameterless constructor. PromoExecuter calls this once, from its
 * static constructor, to get its fixed rule list.
 */
using Welrera.Retail.ErpPromo.PromoImps;
using System;
using System.Linq;
namespace Welrera.Retail.ErpPromo
{
   public class ErpPromoFac
    {
       public System.Collections.Generic.List<IErpPromo> CreatePromoRuleList()
       {
           // The search covers only the assembly that holds ErpPromoFac, so a rule class compiled
           // anywhere else never reaches the list.
           var types = this.GetType().Assembly.GetTypes();

           var ls = new System.Collections.Generic.List<IErpPromo>();

           foreach (var type in types)
           {
               var inters = type.GetInterfaces();
               if (inters.Count() < 1)
                   continue; ;

               var bln = false;
               foreach (var item in inters)
               {
                   //比较接口是否存在         
                   if (item == typeof(IErpPromo) && item != typeof(BasePromo))
                   {
                       bln = true;
                   }
               }
               if (bln)
               {
                   // Each matching type needs a public parameterless constructor, because
                   // Activator.CreateInstance is called with no arguments.
                   IErpPromo promoRule = (IErpPromo)Activator.CreateInstance(type);
                   ls.Add(promoRule);
               }
           }

           // The list follows the order GetTypes returns, and PromoExecuter offers each promotion
           // to the rules in that order.
           return ls;
       }
    }
}
