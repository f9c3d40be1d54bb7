using System;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// This type holds key, signing and address settings as plain strings. Nothing here checks or
    /// encodes them.
    /// </summary>
    public class ProductEntity
    {
        /// <summary>
        /// Id
        /// </summary>
        public Int32 ID { get; set; }

        /// <summary>
        /// 产品名
        /// </summary>
        public String ProductName { get; set; }

        /// <summary>
        /// 键名
        /// </summary>
        public String KeyName { get; set; }

        /// <summary>
        /// 键值
        /// </summary>
        public String KeyValue { get; set; }

        /// <summary>
        /// 签名键名
        /// </summary>
        public String SignConfigKey { get; set; }

        /// <summary>
        /// 签名键值
        /// </summary>
        public String SignConfigValue { get; set; }

        /// <summary>
        /// 请求地址
        /// </summary>
        public String ApiAddress { get; set; }

        /// <summary>
        /// api密钥
        /// </summary>
        public String ApiKey { get; set; }
    }
}
