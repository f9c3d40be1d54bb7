/*
 * Turns text into hex digests or Base64 ciphertext. Each public method encodes its input as UTF-8,
 * passes it to a platform hash or cipher, and formats the resulting bytes. MD5 and SHA-256 results
 * go through ToHex, while AES and RSA results come out as Base64. Both AES methods build their
 * cipher with CreateAes, so a string encrypted with a key decrypts only with a key that maps to
 * the same 32 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 文本加密帮助类：MD5、SHA256 摘要，AES、RSA 加密
    /// </summary>
    public static class TextOperateHelper
    {
        /// <summary>
        /// MD5 摘要，返回32位小写十六进制
        /// </summary>
        public static string MD5Encrypt(string text)
        {
            using (var md5 = MD5.Create())
            {
                // The 16-byte MD5 digest becomes 32 hex characters.
                return ToHex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// SHA256 摘要，返回64位小写十六进制
        /// </summary>
        public static string SHA256Encrypt(string text)
        {
            using (var sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// AES 加密（ECB，PKCS7），密钥取 UTF8 字节补零或截取到32字节，返回 Base64
        /// </summary>
        public static string AESEncrypt(string text, string key)
        {
            using (var aes = CreateAes(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                var data = Encoding.UTF8.GetBytes(text);
                // PKCS7 always pads up to a whole 16-byte block, so the output length is the next
                // multiple of 16 above the input length: 5 bytes give 16, and 16 bytes give 32.
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// AES 解密，AESEncrypt 的逆运算
        /// </summary>
        public static string AESDecrypt(string text, string key)
        {
            using (var aes = CreateAes(key))
            using (var decryptor = aes.CreateDecryptor())
            {
                var data = Convert.FromBase64String(text);
                // Input that is not Base64 throws FormatException before decryption starts; a
                // mismatched key usually fails the padding check with a CryptographicException.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// RSA 公钥加密（PKCS#1 v1.5），xmlKey 为 XML 格式的密钥，返回 Base64
        /// </summary>
        public static string RSAEncrypt(string text, string xmlKey)
        {
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(xmlKey);
                // Passing false selects PKCS#1 v1.5 padding, which limits the UTF-8 input to the
                // key size in bytes minus 11, for example 117 bytes for a 1024-bit key.
                return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(text), false));
            }
        }

        private static Aes CreateAes(string key)
        {
            var keyBytes = new byte[32];
            var raw = Encoding.UTF8.GetBytes(key ?? string.Empty);
            // Key bytes past the 32nd are dropped, and any missing ones stay zero; "abc" gives 3
            // key bytes followed by 29 zero bytes.
            Array.Copy(raw, keyBytes, Math.Min(raw.Length, keyBytes.Length));
            var aes = Aes.Create();
            aes.Key = keyBytes;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        private static string ToHex(byte[] bytes)
        {
            var builder = new StringBuilder();
            foreach (byte b in bytes)
            {
                // "x2" writes two lowercase digits per byte and keeps leading zeros, so 0x0A
                // becomes "0a".
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }
}
