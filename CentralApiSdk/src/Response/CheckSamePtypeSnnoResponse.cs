using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 判断相同商品唯一编号是否被占用响应
    /// </summary>
    public class CheckSamePtypeSnnoResponse : WelreraResponse
    {
        /// <summary>
        /// 唯一编号列表
        /// </summary>
        public IList<SerialnoStockEntity> SerialNos { get; set; }
    }
}
