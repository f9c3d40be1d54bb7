using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取商品响应
    /// </summary>
    public class GetPTypesResponse : WelreraResponse
    {
        /// <summary>
        /// 商品列表
        /// </summary>
        public IList<PTypeEntity> PTypes { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
