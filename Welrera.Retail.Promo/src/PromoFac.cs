/*
 * Discovers promotion plugins by reflection. Every type in the assembly that defines the factory's
 * runtime type and lists IPromo among its interfaces is created through its parameterless
 * constructor. The new instances are returned in the order GetTypes yields them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Welrera.Retail.Promo
{
    public class PromoFac
    {
        public List<IPromo> CreatePromoResultList()
        {
            Type[] types = this.GetType().Assembly.GetTypes();
            List<IPromo> voterList = new List<IPromo>();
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
                    // GetInterfaces also reports interfaces inherited through base classes, so
                    // subclasses of an implementer qualify as well.
                    if (t == typeof(IPromo))
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    IPromo pr = (IPromo)Activator.CreateInstance(type);
                    voterList.Add(pr);
                }
            }
            return voterList;
        }
    }
}
