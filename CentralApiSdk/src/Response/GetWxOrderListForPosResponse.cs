/*
 * A WelreraResponse that carries a list of Wxappdlyorder records, a status flag and a status
 * message.
 */
using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取交易结果集合 - response
    /// </summary>
    public class GetWxOrderListForPosResponse : WelreraResponse
    {
        /// <summary>
        /// Tran结果集
        /// </summary>
        public List<Wxappdlyorder> orderlist { get; set; }

        /// <summary>
        /// Until set, Status is false and StatusMsg is null.
        /// </summary>
        public bool Status { get; set; }
        public string StatusMsg { get; set; }

    }
}
