using CentralApiSdk.Domain;
using System.Collections.Generic;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取pos功能权限项响应
    /// </summary>
    public class UserPermissionsResponse : WelreraResponse
    {
        /// <summary>
        /// 种类
        /// </summary>
        public IList<LoginUserPermissions> UserPermissionsList { get; set; }
    }
}
