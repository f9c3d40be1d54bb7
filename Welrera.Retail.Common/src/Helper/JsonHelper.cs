/*
 * Wraps Newtonsoft.Json serialization and deserialization, and logs failures through Loger instead
 * of throwing.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Welrera.Retail.Common.Helper
{
    public class JsonHelper
    {
        /// <summary>
        /// list集合转Json数组
        /// </summary>
        /// <param name="list">泛型类型</param>
        /// <returns>json获取失败返回空的json</returns>
        public static string GetJsonArrayFromList<T>(List<T> list)
        {
            try
            {
                return JsonConvert.SerializeObject(list);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("list集合转Json数组异常：" + ex.Message, ex);
            }
            // Reached only after a logged failure. Callers then get an empty string, not a JSON
            // array.
            return "";

        }
        /// <summary>
        /// json字符串转对象
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="jsonStr">json字符串</param>
        /// <returns>异常后return null</returns>
        public static T GetEntity<T>(string jsonStr)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(jsonStr);
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog("json字符串转对象异常:" + ex.Message);
            }
            // Callers get default(T) after a parse failure or a null input, which Newtonsoft
            // rejects by throwing. That is null for reference types and 0 for int.
            return default(T);
        }

    }
}
