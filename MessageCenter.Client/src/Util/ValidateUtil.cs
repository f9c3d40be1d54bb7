using MessageCenter.Entity;
using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace MessageCenter.Client.Util
{
    public static class ValidateUtil
    {
        /// <summary>   
        /// 求字符串的Md5值   
        /// </summary>   
        /// <param name="str">原字符串</param>   
        /// <returns>Md5摘要</returns>   
        public static string Md5(string str)
        {
            // Create a new instance of the MD5CryptoServiceProvider object.   
            if (string.IsNullOrEmpty(str)) return string.Empty;

            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.   
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder sBuilder = new StringBuilder();
            // Loop through each byte of the hashed data    
            // and format each one as a hexadecimal string.   
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("X2"));
            }

            // Return the hexadecimal string.   
            return sBuilder.ToString();
        }

        /// <summary>
        /// 获取消息字符串，用于生成md5，过滤AppKey和Sign属性
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetMessageStr(MessageCenterEntity message)
        {
            PropertyInfo[] propertyInfos = message.GetType().GetProperties();
            Array.Sort(propertyInfos.Select(q => q.Name).ToArray(), propertyInfos);
            StringBuilder signStr = new StringBuilder();
            for (int i = 0; i < propertyInfos.Length; i++)
            {
                if (propertyInfos[i].Name != "AppKey" && propertyInfos[i].Name != "Sign")
                {
                    signStr.Append(string.Format("{0}={1}", propertyInfos[i].Name, propertyInfos[i].GetValue(message, null)));
                }

            }
            return signStr.ToString();
        }

        /// <summary>
        /// 获取消息签名sign
        /// </summary>
        /// <param name="message"></param>
        /// <param name="appKey"></param>
        /// <param name="appSecretKey"></param>
        public static void GetSign(MessageCenterEntity message, string appKey, string appSecretKey)
        {
            message.AppKey = appKey;
            message.Sign = Md5(string.Format("{0}{1}{2}", message.AppKey, GetMessageStr(message), appSecretKey));
        }

        /// <summary>
        /// 检查消息的sign是否通过
        /// </summary>
        /// <param name="message"></param>
        /// <param name="appKey"></param>
        /// <param name="appSecretKey"></param>
        /// <returns></returns>
        public static bool CheckSign(MessageCenterEntity message, string appKey, string appSecretKey)
        {
            string str = string.Format("{0}{1}{2}", appKey, GetMessageStr(message), appSecretKey);
            string sign = Md5(str);
            return FixedTimeEquals(sign, message.Sign);
        }

        private static bool FixedTimeEquals(string a, string b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            int diff = a.Length ^ b.Length;
            for (int i = 0; i < a.Length && i < b.Length; i++)
            {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
    }
}
