/*
 * Turns a raw text frame from a scale into a weight string, chosen by scale type. Only DJLow has a
 * parser; any other type yields an empty string.
 */
using System;
using System.Text.RegularExpressions;

namespace ComPos.SteelYards
{
    public static class CommonAnalysis
    {
        public static string AnalysisWeightString(SteelTypeEnmu type, string seroData)
        {
            switch (type)
            {
                case SteelTypeEnmu.DJLow:
                    return DJCommonAna(seroData);
                default:
                    break;
            }
            return string.Empty;
        }

        private static string DJCommonAna(string seroData)
        {
            seroData = seroData.ToLower();
            try
            {
                Regex regexA = new Regex("[a-zA-Z]{1}");
                var matchA = regexA.Match(seroData);

                int dataLen = seroData.Length;

                if (matchA.Success)
                {
                    // The weight is the seven characters after the first letter, which needs at
                    // least eight characters from that letter. E.g. "s 001.25kgs" has 's' at 0, so
                    // the code takes " 001.25" and returns "001.25". Unit suffixes are dropped and
                    // a comma becomes a decimal point.
                    var si = matchA.Index;
                    if ((si + 8) <= dataLen)
                    {
                        var resultW = seroData.Substring(si + 1, 7);

                        resultW = resultW.Trim().Replace(" ", "");

                        return resultW.Replace("kge", "").Replace("kgh", "").Replace("kgv", "").Replace("kgs", "").Replace(",", ".");
                    }
                }
                return string.Empty;
            }
            catch (Exception)
            {
                throw new Exception("解析出错，已读取数据：" + seroData);
            }
        }
    }
}
