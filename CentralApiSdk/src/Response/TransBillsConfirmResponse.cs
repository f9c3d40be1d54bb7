using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 确认调拨订单响应
    /// </summary>
    public class TransBillsConfirmResponse : WelreraResponse
    {
        /// <summary>
        /// 同步类型
        /// </summary>
        public SyncResultType ResultType { get; set; }

        /// <summary>
        /// 成功编码
        /// </summary>
        public IList<string> SuccessedIds { get; set; }

        /// <summary>
        /// 失败列表
        /// </summary>
        public IList<SyncConfirmFailedEntity> FailedList { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
