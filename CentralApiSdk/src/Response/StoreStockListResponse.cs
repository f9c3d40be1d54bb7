using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 门店库存列表响应
    /// </summary>
    public class StoreStockListResponse : WelreraResponse
    {
        /// <summary>
        /// Api调用失败返回失败代码
        /// </summary>
        public int error_code { get; set; }

        /// <summary>
        /// Api调用失败返回失败消息
        /// </summary>
        public string error_msg { get; set; }

        /// <summary>
        /// 商品库存
        /// </summary>
        public IList<GoodsStock> stocks { get; set; }
    }
}
