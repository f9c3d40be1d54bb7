using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 查询vipprice列表Response
    /// </summary>
    public class GetVipPriceResponse : WelreraResponse
    {
        /// <summary>
        /// 商品销售价映射表列表
        /// </summary>
        public List<VipPriceEntity> list { get; set; }

        /// <summary>
        /// 共收到多少条数据
        /// </summary>
        public int TotalResults { get; set; }
        /// <summary>
        /// 接口状态
        /// </summary>
        public bool Status { get; set; }
        /// <summary>
        /// 接口状态信息
        /// </summary>
        public string StatusMsg { get; set; }
    }
}
