/*
 * Static helpers for request signing, dictionary cleanup and epoch time. SignRequest sorts the
 * parameters by key and concatenates each non-empty key and value. It then appends an optional
 * body and the sign key and returns the uppercase hex MD5 of the UTF-8 text. DefaultWelreraClient
 * uses the two-argument form on the posted parameters.
 */
namespace CentralApiSdk.Util
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;

    /// <summary>
    /// 工具类
    /// </summary>
    public abstract class WelreraUtils
    {
        /// <summary>
        /// 签名
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="signKey"></param>
        /// <returns></returns>
        public static string SignRequest(IDictionary<string, string> parameters,
                                         string signKey)
        {
            // Passes a null body, so nothing is appended between the parameters and the key.
            return WelreraUtils.SignRequest(parameters, null, signKey);

        }

        /// <summary>
        /// 签名
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="body"></param>
        /// <param name="signKey"></param>
        /// <returns></returns>
        public static string SignRequest(IDictionary<string, string> parameters,
                                         string body,
                                         string signKey)
        {
            // 第一步：把字典按Key的字母顺序排序
            IDictionary<string, string> sortedParams = new SortedDictionary<string, string>(parameters,
                    StringComparer.Ordinal);
            // Keys were sorted ordinally, so uppercase letters come before lowercase ones; for
            // parameters b=2 and a=1 with key k, the string signed is a1b2k.
            var query = new StringBuilder();
            foreach (var param in sortedParams)
            {
                // Pairs with a null or empty value add nothing, so a parameter sent empty does not
                // change the signature.
                if (!string.IsNullOrEmpty(param.Key) && !string.IsNullOrEmpty(param.Value))
                {
                    query.Append(param.Key).Append(param.Value);
                }
            }

            // body 为POST 传递的json字符串
            if (!string.IsNullOrEmpty(body))
            {
                query.Append(body);
            }

            // A null signKey appends nothing.
            query.Append(signKey);

            MD5 md5 = MD5.Create();
            var output = md5.ComputeHash(Encoding.UTF8.GetBytes(query.ToString()));
            var sign = new StringBuilder();
            for (var i = 0; i < output.Length; i++)
            {
                // Two uppercase hex digits per byte give a 32-character result.
                sign.Append(output[i].ToString("X2"));
            }

            return sign.ToString();
        }

        //去除空值
        public static IDictionary<string, T> CleanupDictionary<T>(IDictionary<string, T> dict)
        {
            // Only null values are removed and empty strings are kept; a null dict throws on
            // dict.Count.
            IDictionary<string, T> result = new Dictionary<string, T>(dict.Count);
            foreach (var item in dict)
            {
                if (item.Value != null)
                {
                    result.Add(item.Key, item.Value);
                }
            }
            return result;
        }

        public static long GetCurrentTimeMillis()
        {
            // Milliseconds since the Unix epoch in UTC, with the fraction cut off by the cast.
            return (long)DateTime.UtcNow.Subtract
                               (new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
