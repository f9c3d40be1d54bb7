/*
 * Turns strings into Base64 DES ciphertext and back, and produces uppercase hex MD5 digests. Both
 * DES methods build the cipher from the same two Base64 fields, so text from EncryptString can
 * only be read by DecryptString with those same values. Encryption pipes UTF-8 bytes through a
 * CryptoStream into a MemoryStream and returns the buffer as Base64; decryption runs the same
 * steps in reverse.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Welrera.Retail.Common.Utils
{
    public class EncryptUtils
    {
        //默认密钥向量
        private static string txtKey = "UExBQ0VIT0w=";//长度是12位的哟
        /// <summary>
        /// DES takes only an 8-byte key and IV, so both fields must decode from Base64 to exactly 8
        /// bytes, or assigning Key or IV throws.
        /// </summary>
        private static string txtIV = "SVZfUExBQ0U=";//长度是12位的哟

        /// <summary>
        /// DES加密字符串
        /// </summary>
        /// <param name="Value">待加密的字符串</param>
        /// <returns>加密后的字符串</returns>
        public static string EncryptString(string Value)
        {
            SymmetricAlgorithm des = new DESCryptoServiceProvider();
            des.Key = Convert.FromBase64String(txtKey);
            des.IV = Convert.FromBase64String(txtIV);

            ICryptoTransform ct = des.CreateEncryptor(des.Key, des.IV);

            byte[] inputBuffer = Encoding.UTF8.GetBytes(Value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(inputBuffer, 0, inputBuffer.Length);
            // FlushFinalBlock writes the padded last block, and without it the output would be
            // incomplete. For example, 5 input bytes pad to one 8-byte block, which becomes 12
            // Base64 characters.
            cs.FlushFinalBlock();
            cs.Close();

            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// DES解密字符串
        /// </summary>
        /// <param name="Value">待解密的字符串</param>
        /// <returns>解密后的字符串</returns>
        public static string DecryptString(string Value)
        {
            SymmetricAlgorithm des = new DESCryptoServiceProvider();
            des.Key = Convert.FromBase64String(txtKey);
            des.IV = Convert.FromBase64String(txtIV);

            ICryptoTransform ct = des.CreateDecryptor(des.Key, des.IV);

            // Value must be Base64 text from EncryptString. Malformed Base64 throws
            // FormatException here, and a wrong key or damaged data throws at FlushFinalBlock.
            byte[] inputBuffer = Convert.FromBase64String(Value);
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(inputBuffer, 0, inputBuffer.Length);
            cs.FlushFinalBlock();
            cs.Close();

            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static string MD5EncryptionExec(string paramsString)
        {
            MD5 mD5 = MD5.Create();
            byte[] hash = mD5.ComputeHash(Encoding.UTF8.GetBytes(paramsString));
            StringBuilder builder = new StringBuilder();
            foreach (byte num in hash)
            {
                // Each byte becomes two uppercase hex digits, so byte 10 becomes "0A" and the
                // 16-byte hash gives 32 characters.
                builder.AppendFormat("{0:X2}", num);
            }
            return builder.ToString();
        }
    }
}
