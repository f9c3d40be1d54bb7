using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 订单添加响应
    /// </summary>
    public class AddOrdersResponse : WelreraResponse
    {
        /// <summary>
        /// 同步类型
        /// </summary>
        public SyncResultType ResultType { get; set; }

        /// <summary>
        /// 成功的id
        /// </summary>
        public IList<string> SuccessedIds { get; set; }

        /// <summary>
        /// 失败的编码及原因
        /// </summary>
        public IList<SyncOrderFailedEntity> FailedList { get; set; }
    }
}
