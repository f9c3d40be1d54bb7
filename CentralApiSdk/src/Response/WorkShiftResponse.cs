using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 班结结帐 - response
    /// </summary>
    public class WorkShiftResponse : WelreraResponse
    {
        /// <summary>
        /// 状态
        /// 全部成功 = 1,
        ///全部失败 = 2,
        ///部分成功 = 3,
        /// </summary>
        public SyncResultType ResultType { get; set; }
        /// <summary>
        /// 成功id
        /// </summary>
        public List<ulong> SuccessedIds { get; set; }
        /// <summary>
        /// 失败列表
        /// </summary>
        public IList<SyncWorkShiftFailedEntity> FailedList { get; set; }
    }
}
