using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取门店响应
    /// </summary>
    public class GetStoresResponse : WelreraResponse
    {
        /// <summary>
        /// 门店列表
        /// </summary>
        public IList<StorePOS> StorePoses { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
