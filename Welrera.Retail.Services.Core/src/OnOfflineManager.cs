/*
 * Maps each OnOfflineDataType to an implementation type and creates a new instance of that type on
 * every request. The static constructor fills the map once, and the only entry is Bill mapped to
 * OrderSaveImpl. GetOnOffline casts the new instance to IOnOffline<T, R>, so the caller's T and R
 * must match what the registered type implements, or the cast throws.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Services.Core.Impl.SaveOrder;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Common;

namespace Welrera.Retail.Services.Core
{
    public static class OnOfflineManager
    {
        private static Dictionary<OnOfflineDataType, Type> types;
        static OnOfflineManager()
        {
            types = new Dictionary<OnOfflineDataType, Type>();
            types.Add(OnOfflineDataType.Bill, typeof(OrderSaveImpl));
        }

        private static Type GetOnOfflineType(OnOfflineDataType type)
        {
            if (types.ContainsKey(type))
            {
                return types[type];
            }
            else
            {
                // A type with no entry ends here, so callers get NotImplementedException rather
                // than a null instance.
                throw new NotImplementedException(string.Format("未实现方法{0}", type));
            }
        }
        
        public static IOnOffline<T, R> GetOnOffline<T, R>(OnOfflineDataType type) where R : DataEntity
        {
            Type type1 = GetOnOfflineType(type);
            IOnOffline<T, R> t = (IOnOffline<T, R>)Activator.CreateInstance(type1);
            return t;
        }
    }
}
