using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询会员列表Response
    /// </summary>
    public class GetVipMembersResponse : WelreraResponse
    {
        /// <summary>
        /// 会员卡列表
        /// </summary>
        public IList<Customer> Customers { get; set; }

        /// <summary>
        /// 共收到多少条数据
        /// </summary>
        public int TotalResults { get; set; }

    }
}
