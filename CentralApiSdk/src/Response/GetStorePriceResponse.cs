using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取门店商品价格响应
    /// </summary>
    public class GetStorePriceResponse : WelreraResponse
    {
        /// <summary>
        /// 价格列表
        /// </summary>
        public IList<StorePrice> StorePrices { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }

}
