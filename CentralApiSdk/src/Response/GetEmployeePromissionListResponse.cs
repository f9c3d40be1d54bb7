using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取员工权限列表响应
    /// </summary>
    public class GetEmployeePromissionListResponse : WelreraResponse
    {
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 状态消息
        /// </summary>
        public string StatusMsg { get; set; }

        /// <summary>
        /// 员工列表
        /// </summary>
        public List<ulong> AllowEmployeeIds { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
