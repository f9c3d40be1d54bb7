/*
 * Holds process-wide authentication settings taken from appSettings. The static constructor fills
 * each ProductList entry with its key, sign key and API address. AESKey falls back to a built-in
 * value when its setting is blank. ErpUserLoginSignKey and RSAKey are fixed values kept in code.
 */
using System.Collections.Generic;
using System.Configuration;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Common {
    public static class AuthParameters {
        public static string AppKey { get; set; }
        public static string AppSecret { get; set; }
        public static string SignKey { get; set; }
        public static int ProductType { get; set; }

        /// <summary>
        /// Each entry names the appSettings keys (KeyName, SignConfigKey, ApiKey) its values come
        /// from. The static constructor writes KeyValue, SignConfigValue and ApiAddress back into
        /// these same shared objects.
        /// </summary>
        public static readonly List<ProductEntity> ProductList = new List<ProductEntity>() {
            new ProductEntity() { ID = 14, ProductName = "管家婆云进销存/云ERP", KeyName = "erpkey", SignConfigKey = "erpsignkey", ApiKey = "erpaddress" },
            new ProductEntity() { ID = 19, ProductName = "章鱼侠云ERP", KeyName = "key", SignConfigKey = "signkey", ApiKey = "address" }
        };
        public static string ErpSignKey {
            get {
                // The setting is looked up on every get. If DecryptString throws, for instance
                // because the stored value is not encrypted, the raw setting is returned
                // unchanged.
                var key = ConfigurationManager.AppSettings["erpsignkey"];
                try {
                    return EncryptUtils.DecryptString(key);
                } catch {
                    return key;
                }
            }
        }

        public static string ErpUserLoginSignKey = "<ERP_USER_LOGIN_SIGN_KEY>";

        public static string RSAKey="<RSA_PRIVATE_KEY_XML>";

        public static string AESKey {
            get {
                // A missing, empty or whitespace-only setting counts as unset and yields the
                // built-in key.
                if (string.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["AESKey"]))
                    return "<AES_KEY>";
                return ConfigurationManager.AppSettings["AESKey"];
            }
        }

        /// <summary>
        /// 已弃用
        /// </summary>
        public static string WebAddress {
            get; set;
        }
        static AuthParameters() {
            foreach (var product in ProductList) {
                var key = ConfigurationManager.AppSettings[product.KeyName];
                try {
                    // Same fallback as ErpSignKey: the key is decrypted when possible, otherwise
                    // the raw config value is kept.
                    product.KeyValue = EncryptUtils.DecryptString(key);
                } catch {
                    product.KeyValue = key;
                }
                // Unlike the key, the sign key and the address are stored exactly as read, with no
                // decryption attempt.
                var signKey = ConfigurationManager.AppSettings[product.SignConfigKey];
                product.SignConfigValue = signKey;
                var apiKey = ConfigurationManager.AppSettings[product.ApiKey];
                product.ApiAddress = apiKey;
            }
        }
    }
}
