using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 修改会员Response
    /// </summary>
    public class ModifyVipMembersResponse : WelreraResponse
    {
        /// <summary>
        /// 流水模式状态
        /// AllSuccessed = 1,
        ///AllFailed = 2,
        ///PartSuccessed = 3,
        /// </summary>
        public SyncResultType ResultType { get; set; }

        /// <summary>
        /// 修改失败的卡
        /// </summary>
        public List<SyncCustomerFailedEntity> FailedInfo { get; set; }
    }
}
