using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    ///  判断唯一编码类型响应 响应
    /// </summary>
    public class CheckSnnoUsedTypeResponse : WelreraResponse
    {
        /// <summary>
        /// 已使用唯一编码
        /// </summary>
        public IList<string> InStockSnnos { get; set; }
    }
}
