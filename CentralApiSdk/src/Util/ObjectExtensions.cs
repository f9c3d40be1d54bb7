/*
 * Two generic extension methods: a null test and Json.NET serialization.
 */
namespace CentralApiSdk.Util
{
    using System;
    using Newtonsoft.Json;

    /// <summary>
    /// 对象扩展
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Object.Equals boxes value types, so this is true for null references and for a Nullable
        /// without a value, and false for any other value type such as 0.
        /// </summary>
        public static bool IsNull<T>(this T @object)
        {
            return Object.Equals(@object, null);
        }

        /// <summary>
        /// JSON序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="object"></param>
        /// <returns></returns>
        public static string ToJson<T>(this T @object)
        {
            return JsonConvert.SerializeObject(@object);
        }
    }
}
