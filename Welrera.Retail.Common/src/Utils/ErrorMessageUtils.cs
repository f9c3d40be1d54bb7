/*
 * Cuts an error message down to the part that starts at its first recognised marker. It returns an
 * empty string when the input is null, empty or has no marker.
 */
using System;
using System.Linq;

/// <summary>
/// 负责处理错误信息的统一类
/// </summary>
namespace Welrera.Retail.Common.Utils
{
    public static class ErrorMessageUtils
    {
       /// <summary>
        /// 错误信息格式化输出
       /// </summary>
       /// <param name="errMsg"></param>
       /// <returns></returns>
        public static string FormartErrorMsg(string errMsg)
       {
           string retErrMsg = string.Empty;
           if (string.IsNullOrEmpty(errMsg))
               return retErrMsg;
           // Markers are tried in a fixed order, full-width colon before ASCII colon, and the
           // first match decides the cut; for example, "X 错误: bad" returns "错误: bad".
           if (errMsg.Contains("错误信息："))
           {
               retErrMsg = errMsg.Substring(errMsg.IndexOf("错误信息："));
           }
           else if (errMsg.Contains("错误信息:"))
           {
               retErrMsg = errMsg.Substring(errMsg.IndexOf("错误信息:"));
           }
           else if (errMsg.Contains("错误："))
           {
               retErrMsg = errMsg.Substring(errMsg.IndexOf("错误："));
           }
           else if (errMsg.Contains("错误:"))
           {
               retErrMsg = errMsg.Substring(errMsg.IndexOf("错误:"));
           }
           else if (errMsg.Contains("原因"))
           {
               retErrMsg = errMsg.Substring(errMsg.IndexOf("原因"));
           }

           return retErrMsg;

       }   
    }
}
