using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取唯一编码库存响应
    /// </summary>
    public class SerialnoStockResponse : WelreraResponse
    {
        /// <summary>
        /// 库存列表
        /// </summary>
        public IList<SerialnoStockEntity> SerialnoStockList { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
