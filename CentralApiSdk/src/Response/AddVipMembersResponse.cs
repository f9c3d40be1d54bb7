using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{

    /// <summary>
    /// 添加会员Response
    /// </summary>
    public class AddVipMembersResponse : WelreraResponse
    {
        /// <summary>
        /// 流水模式状态
        /// AllSuccessed = 1,
        ///AllFailed = 2,
        ///PartSuccessed = 3,
        /// </summary>
        public SyncResultType ResultType { get; set; }
        /// <summary>
        /// 成功的列表信息
        /// </summary>
        public IList<AddCustomerRes> SuccessedList { get; set; }
        /// <summary>
        /// 失败的列表信息
        /// </summary>
        public IList<SyncCustomerFailedEntity> FailedList { get; set; }
    }
}
