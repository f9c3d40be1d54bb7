using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取订单响应
    /// </summary>
    public class GetOrdersResponse : WelreraResponse
    {
        /// <summary>
        /// 订单列表
        /// </summary>
        public IList<Order> Orders { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
