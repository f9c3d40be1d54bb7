using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 用于白鹭向中台下载零售订单数据时中台返回的数据
    /// </summary>
    public class SaleOrdersResponse : WelreraResponse
    {

        /// <summary>
        /// Api调用失败返回失败代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// Api调用失败返回失败消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 订单列表
        /// </summary>
        public IList<SaleOrder> saleOrders { get; set; }

        /// <summary>
        /// True while the server has more orders, so keep fetching the next page until it is false.
        /// </summary>
        public bool hasNextPage { get; set; }
        
    }
}
