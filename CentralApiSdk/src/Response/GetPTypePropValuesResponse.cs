using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取商品属性值响应
    /// </summary>
    public class GetPTypePropValuesResponse : WelreraResponse
    {
        /// <summary>
        /// 属性列表
        /// </summary>
        public IList<PTypePropValueEntity> PTypePropValues { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
