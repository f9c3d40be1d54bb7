using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取商品批次库存响应
    /// </summary>
    public class GoodsStockBatchResponse : WelreraResponse
    {
        /// <summary>
        /// 批次商品库存列表
        /// </summary>
        public IList<GoodsStockBatchEntity> GoodsStockBatchList { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
