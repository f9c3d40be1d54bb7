using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 门店获取Erp库存接口响应类
    /// </summary>
    public class GetGoodsStockResponse : WelreraResponse
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string RstMsg { get; set; }

        /// <summary>
        /// 库存信息
        /// </summary>
        public List<StoreGoodsStockEntity> GoodsStocks { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int TotalResults { get; set; }
    }
}
