/*
 * Copies a list of objects property by property, so the copy can be kept while the source objects
 * go on changing. Each element becomes a new T. Every public property of the source is matched by
 * name to a property of T, and the value is set with reflection. The result handlers and
 * SpePricePromo use it to store UsedPtypes as they were at the moment a promotion applied.
 */
using System.Collections.Generic;
using System.Reflection;


/// <summary>
/// 促销引擎公共类库
/// </summary>
namespace Welrera.Retail.ErpPromo
{
    /// <summary>
    /// 公共方法类
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// 将列表List 进行深度复制，而不是浅度复制
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> DeepClone<T>(this List<T> list)where T:new()
        {
            List<T> ts = new List<T>();

            foreach (var item in list)
            {
                T t=new T();
                // The property lists are read from the runtime types, so a source element of a
                // derived type can also supply properties that T has under the same name.
                PropertyInfo[] PropertyInfoListClone=t.GetType().GetProperties();//要赋值的
                PropertyInfo[] PropertyInfoListList=item.GetType().GetProperties();//集合元素的
                foreach (var item2 in PropertyInfoListList)
                {
                    foreach (var item3 in PropertyInfoListClone)
                    {
                        if (item3.Name == item2.Name)
                        {
                            // Only properties with the same name are copied, and fields are not
                            // copied. Each value is assigned as it is, so a property that holds an
                            // object points to that same object in the copy.
                            item3.SetValue(t, item2.GetValue(item, null),null);
                        }
                    }
                }
                // The copy keeps the source order and length. An empty list gives an empty list,
                // and a null list throws in the foreach.
                ts.Add(t);
            }

            return ts;
        }
    }
}
