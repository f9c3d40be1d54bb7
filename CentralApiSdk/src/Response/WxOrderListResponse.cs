using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取交易结果集合 - response
    /// </summary>
    public class WxOrderListResponse : WelreraResponse
    {
        /// <summary>
        /// 是否错误
        /// </summary>
        public bool IsError { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string SubErrMsg { get; set; }
        /// <summary>
        /// 会话错误类型 0代表正常结果 10代表session过期 12登录key不存在
        /// </summary>
        public int ErrorType { get; set; }
        /// <summary>
        /// Tran结果集
        /// </summary>
        public List<Wxappdlyorder> orderlist { get; set; }
    }
}
