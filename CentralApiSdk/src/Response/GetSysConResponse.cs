using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取系统响应
    /// </summary>
    public class GetSysConResponse : WelreraResponse
    {
        /// <summary>
        /// 系统列表
        /// </summary>
        public IList<SysCon> Syscons { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
