using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// ERP获取促销单响应
    /// </summary>
    public class ErpPromosResponse : WelreraResponse
    {
        /// <summary>
        /// 促销列表
        /// </summary>
        public IList<RetailPromotionRule> Promos { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
