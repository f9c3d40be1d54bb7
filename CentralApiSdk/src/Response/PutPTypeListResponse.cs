using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 用于白鹭调用接口时中台返回的数据
    /// </summary>
    public class PutPTypeListResponse : WelreraResponse
    {
        /// <summary>
        /// Api调用失败返回失败代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// 同步类型 
        /// </summary>
        public SyncResultType ResultType { get; set; }

        /// <summary>
        /// 成功的商品编码类型
        /// </summary>
        public IList<string> SuccessedIds { get; set; }

        /// <summary>
        /// Api调用失败返回失败消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// the post ptype FaildList
       /// </summary>
        public IList<PutPtypeFaildEntity> FailedList { get; set; }
    }
}
