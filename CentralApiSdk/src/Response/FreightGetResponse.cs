using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 外卖配送运费响应
    /// </summary>
    public class FreightGetResponse : WelreraResponse
    {
        /// <summary>
        /// 运费列表
        /// </summary>
        public IList<ErpFreightEntity> FreightInfos { get; set; }
    }
}
