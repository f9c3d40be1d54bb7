using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Request to carry out pickup or delivery for one or more orders.
    /// </summary>
    public class EshopDeliverSendParam:WelreraObject
    {
        /// <summary>
        /// 门店ID
        /// </summary>
        public string StoreId { get; set; }

        /// <summary>
        /// ERP订单号
        /// </summary>
        public string TradeId { get; set; }

        /// <summary>
        /// 出货类型
        /// </summary>
        public int SendType { get; set; }

        /// <summary>
        /// 扫描枪数据
        /// </summary>
        public string QR { get; set; }

        /// <summary>
        /// 操作员账户
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// ERP 流水号
        /// </summary>
        public List<ulong> VchCodes { get; set; }
        
    }
}
