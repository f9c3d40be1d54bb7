using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 外卖配送查询请求响应
    /// </summary>
    public class EshopDeliverQueryResponse : WelreraResponse
    {
        /// <summary>
        /// 消息
        /// </summary>
        public string ErrMsg { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 配送列表
        /// </summary>
        public IList<EshopDeliverEntity> DeliverBillList { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
