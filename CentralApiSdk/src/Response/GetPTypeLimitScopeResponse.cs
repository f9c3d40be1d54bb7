using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取限购响应
    /// </summary>
    public class GetPTypeLimitScopeResponse : WelreraResponse
    {
        /// <summary>
        /// 商品限购列表
        /// </summary>
        public IList<PtypeLimitScope> PTypeLimitScopes { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
