/*
 * Creates Castle DynamicProxy class proxies for T, so that the given interceptors run around calls
 * to T's virtual members. One overload builds a fresh proxy instance, and the other forwards calls
 * to an existing target object.
 */
using Castle.DynamicProxy;

namespace Welrera.Retail.Common {
    public class AopEntityFactory {
        /// <summary>
        /// 根据实体类进行织入
        /// </summary>
        public static T CreateAopEntity<T>(params IInterceptor[] interceptors) where T : class {
            ProxyGenerator generator = new ProxyGenerator();
            // The proxy is a generated subclass of T, so only virtual members are intercepted and
            // T needs a constructor the proxy can call.
            T aopEntity = generator.CreateClassProxy<T>(interceptors);
            return aopEntity;
        }

        /// <summary>
        /// 根据target进行植入
        /// </summary>
        public static T CreateAopEntity<T>(T target, params IInterceptor[] interceptors) where T : class {
            ProxyGenerator generator = new ProxyGenerator();
            // Calls on this proxy reach the interceptors first and go on to target only when an
            // interceptor proceeds.
            T aopEntity = generator.CreateClassProxyWithTarget<T>(target, interceptors);
            return aopEntity;
        }

    
    }
}
