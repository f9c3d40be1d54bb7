using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取禁止清单响应
    /// </summary>
    public class GetForbidInfoResponse : WelreraResponse
    {
        /// <summary>
        /// 禁止清单列表
        /// </summary>
        public IList<ForbidEntity> forbids { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
        
    }
}
