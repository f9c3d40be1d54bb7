using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 员工信息响应
    /// </summary>
    public class EmployeeInfoResponse : WelreraResponse
    {
        /// <summary>
        /// 员工列表
        /// </summary>
        public IList<Employee> Employees { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
