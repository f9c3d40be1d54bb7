/*
 * Finds the ISteelYard implementation for a scale type by reflection over the types in this
 * assembly.
 */
using System;
using System.Linq;
using System.Reflection;
using ComPos.SteelYards;

namespace ComPos
{
    public class SteelInstanceHelper
    {
        public static ISteelYard CreatePosInstance(SteelTypeEnmu resultType)
        {
            SteelInstanceHelper factory = new SteelInstanceHelper();
            // Every class that lists ISteelYard among its interfaces is created through its
            // parameterless constructor and asked for its SteelType. The first match is returned,
            // or null when none matches, so a new scale class is picked up with no change here.
            Type[] result = factory.GetType().Assembly.GetTypes();
            ISteelYard instance = null;
            foreach (Type type in result)
            {
                Type[] interfaces = type.GetInterfaces();
                if (interfaces.Count() < 1)
                {
                    continue;
                }
                bool flag = false;

                foreach (Type interItem in interfaces)
                {
                    if (interItem == typeof(ISteelYard))
                    {
                        flag = true;
                    }
                }
                if (flag)
                {
                    ISteelYard result1 = (ISteelYard)Activator.CreateInstance(type);
                    if (resultType == result1.SteelType)
                    {
                        instance = result1;
                        break;
                    }

                }
            }

            return instance;
        }
    }
}
