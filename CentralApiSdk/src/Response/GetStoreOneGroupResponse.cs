using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取一个门店分组响应
    /// </summary>
    public class GetStoreOneGroupResponse : WelreraResponse
    {

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 结果信息
        /// </summary>
        public string RstMsg { get; set; }

        /// <summary>
        /// 门店列表
        /// </summary>
        public List<StoreFromApiEntity> Stores { get; set; }

        /// <summary>
        /// Total number of records on the server, which can exceed the number of stores in this
        /// reply.
        /// </summary>
        public int TotalResults { get; set; }
    }
}
