using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取组合数据响应
    /// </summary>
    public class GetCombosResponse : WelreraResponse
    {
        /// <summary>
        /// 组合数据
        /// </summary>
        public IList<Combo> Combos { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
