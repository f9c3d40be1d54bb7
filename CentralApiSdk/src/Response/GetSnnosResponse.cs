using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取唯一编码响应
    /// </summary>
    public class GetSnnosResponse : WelreraResponse
    {
        /// <summary>
        /// 唯一编码列表
        /// </summary>
        public IList<SerialnoStockEntity> SnnoList { get; set; }
    }
}
