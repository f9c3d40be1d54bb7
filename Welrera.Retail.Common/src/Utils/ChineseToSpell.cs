/*
 * Replaces each Chinese character with the uppercase initial of its pinyin. It looks up the
 * character's two-byte GB2312 code in a sorted table of range starts and leaves other characters
 * unchanged.
 */
using System.Text;

namespace Welrera.Retail.Common.Utils
{
    /// <summary>
    /// 汉字转拼音首字母
    /// </summary>
    public static class ChineseToSpell
    {
        // GB2312 一级汉字按拼音排序，各首字母的起始区位码
        private static readonly int[] areaCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        private const string letters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 把汉字换成拼音首字母（大写），其它字符不变
        /// </summary>
        public static string ConvertToFirstSpell(string text)
        {
            var result = new StringBuilder();
            var gb2312 = Encoding.GetEncoding("gb2312");
            foreach (char c in text ?? string.Empty)
            {
                byte[] bytes = gb2312.GetBytes(c.ToString());
                // A character that doesn't encode to exactly two bytes gets 0, which lies below
                // every table entry, so the character is kept.
                int code = bytes.Length == 2 ? bytes[0] * 256 + bytes[1] : 0;
                int index = letters.Length - 1;
                // Walks down to the largest index whose range start is at or below code. The table
                // holds one more entry than letters, and that last entry is the upper bound
                // checked below.
                while (index >= 0 && code < areaCodes[index])
                {
                    index--;
                }
                result.Append(index >= 0 && code < areaCodes[letters.Length] ? letters[index] : c);
            }
            return result.ToString();
        }
    }
}
