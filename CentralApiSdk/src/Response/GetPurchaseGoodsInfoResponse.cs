/*
 * Holds a queried list of PurchaseGoodsEntity items together with a status flag, a result message
 * and the total record count.
 */
using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    public class GetPurchaseGoodsInfoResponse : WelreraResponse
    {
        public bool Status { get; set; }

        public string ResultMsg { get; set; }

        /// <summary>
        /// 采购商品集合
        /// </summary>
        public List<PurchaseGoodsEntity> PGoodsList { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
