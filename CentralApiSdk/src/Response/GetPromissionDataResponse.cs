using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取促销权限列表响应
    /// </summary>
    public class GetPromissionDataResponse : WelreraResponse
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string StatusMsg { get; set; }

        /// <summary>
        /// id列表
        /// </summary>
        public List<ulong> AllowIds { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }

}
