/*
 * Makes copies: CloneEntityDeep clones each list item through ICloneable into a new List, and
 * Clone copies any object by a Newtonsoft.Json serialize and deserialize round trip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Welrera.Retail.Promo.PromoImps
{
    public static class ListExtend
    {
        public static IList<T> CloneEntityDeep<T>(this IList<T> list) where T : ICloneable
        {

            return list.Select(item => (T)item.Clone()).ToList();
        }

        public static T Clone<T>(T RealObject)
        {
            //利用序列化与反序列化完成引用对象的复制
            string json = JsonConvert.SerializeObject(RealObject);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
