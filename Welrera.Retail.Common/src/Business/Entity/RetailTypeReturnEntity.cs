using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 请求POS机验证之后返回的结果类型
    /// </summary>
    public class RetailTypeReturnEntity
    {
        /// <summary>
        /// 请求是否成功
        /// </summary>
        public bool IsError 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// 返回的请求ID
        /// </summary>
        public ulong RequestId 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode 
        { 
            get; 
            set; 
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage
        {
            get;
            set;
        }
        /// <summary>
        /// 请求返回的类型
        /// </summary>
        public CentralApiSdk.Response.CheckHasPosResponse Response
        {
            get;
            set;
        }
    }


}
