using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 商品属性响应
    /// </summary>
    public class PtypePropResponse : WelreraResponse
    {
        /// <summary>
        /// 商品属性列表
        /// </summary>
        public IList<PtypePropEntity> ptypePropList { get; set; }
    }
}
