using System;
using CentralApiSdk;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Filter for the list of orders waiting for pickup or delivery.
    /// </summary>
    public class EshopDeliverQueryParam : WelreraObject
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// 出货类型
        /// </summary>
        public int? SendType { get; set; }

        /// <summary>
        /// 待处理订单的查询使用此字段
        /// QueryType = 0 时:下载时间
        /// QueryType > 0 时:Eretail订单创建时间
        /// </summary>
        public EshopDeliveryQueryType QueryType { get; set; }

        /// <summary>
        /// 过滤关键字
        /// </summary>
        public string FilterStr { get; set; }

        /// <summary>
        /// 处理状态
        /// </summary>
        public EshopDeliveryProcessStatus ProcessStatus { get; set; }

        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }
    }
}
