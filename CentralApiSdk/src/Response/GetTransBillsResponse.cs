using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取调拨单列表响应
    /// </summary>
    public class GetTransBillsResponse : WelreraResponse
    {
        /// <summary>
        /// 调拨单列表
        /// </summary>
        public IList<TransBillEntity> TransBills { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
