/*
 * Small static helpers for rounding, SQL LIKE patterns, splitting a promotion prefix from a line
 * remark, byte-length measurement and truncation, and the program folder. The file also holds a
 * table-driven CRC-32, whose table Init must build before crctablefast is called.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// 字符串与数字格式帮助类
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// 四舍五入保留 decimals 位小数
        /// </summary>
        public static decimal GetDecimalFormat(this decimal value, int decimals = 2)
        {
            // AwayFromZero rounds midpoints outward: 2.345 becomes 2.35 and -2.345 becomes -2.35,
            // where banker's rounding would give 2.34 and -2.34.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// SQL LIKE 的包含匹配串：%key%
        /// </summary>
        public static string GetLikeStr(string key)
        {
            // Key is not escaped, so a % or _ inside it keeps its wildcard meaning.
            return "%" + key + "%";
        }

        /// <summary>
        /// 明细备注由促销名称 "[...]" 与备注拼成：index 为 1 取促销名称，为 2 取备注
        /// </summary>
        public static string GetCommentSplitStr(string comment, int index)
        {
            comment = comment ?? string.Empty;
            // For "[A]b", end is 2: index 1 gives "[A]" and any other index gives "b". Without a
            // leading "[" or a closing "]", end is -1, so index 1 gives "" and other indexes give
            // the whole text.
            int end = comment.StartsWith("[") ? comment.IndexOf(']') : -1;
            if (index == 1)
                return end < 0 ? string.Empty : comment.Substring(0, end + 1);
            return comment.Substring(end + 1);
        }

        /// <summary>
        /// MD5，32位大写十六进制
        /// </summary>
        public static string MD5(string text)
        {
            return EncryptUtils.MD5EncryptionExec(text);
        }

        /// <summary>
        /// 字符串的字节长度（汉字按2字节）
        /// </summary>
        public static int GetByteLength(string text)
        {
            // The count uses Encoding.Default, so the result depends on that encoding.
            return Encoding.Default.GetByteCount(text ?? string.Empty);
        }

        /// <summary>
        /// 按字节长度截取字符串，不截断汉字
        /// </summary>
        public static string SubstringByByte(string text, int byteLength)
        {
            var builder = new StringBuilder();
            int length = 0;
            foreach (char c in text)
            {
                length += Encoding.Default.GetByteCount(c.ToString());
                // Stops before the first character that would pass the limit, so no character is
                // split. With 2-byte Chinese characters, "ab中文" cut to 5 bytes gives "ab中". Text
                // must not be null.
                if (length > byteLength)
                    break;
                builder.Append(c);
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// 系统信息
    /// </summary>
    public static class SystemInfo
    {
        /// <summary>
        /// 程序所在目录
        /// </summary>
        public static string AppBasePath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }
    }

    /// <summary>
    /// CRC 校验
    /// </summary>
    public class CRCTool
    {
        public enum CRCCode
        {
            CRC32
        }

        private uint[] table;

        public void Init(CRCCode code)
        {
            table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint crc = i;
                for (int j = 0; j < 8; j++)
                {
                    // Builds the standard reflected CRC-32 table for polynomial 0xEDB88320.
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
                table[i] = crc;
            }
        }

        /// <summary>
        /// 查表计算 CRC32
        /// </summary>
        public ulong crctablefast(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc = table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            // Starts from all ones and inverts at the end; "123456789" yields 0xCBF43926, which
            // fits in 32 bits.
            return crc ^ 0xFFFFFFFF;
        }
    }
}
