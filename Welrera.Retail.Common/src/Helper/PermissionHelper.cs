/*
 * Answers permission checks by reading the employee's comma-separated code list from the database
 * on every call. Each code is trimmed and compared as whole text, and "*" marks an administrator
 * who passes every check.
 */
using System;
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 按 BF_LoginuserPermissions 中职员的权限码（逗号分隔）判断权限
    /// </summary>
    public static class PermissionHelper
    {
        /// <summary>
        /// 职员是否有该权限；管理员拥有全部权限
        /// </summary>
        public static bool IsHasPermission(string userId, string companyId, int permission)
        {
            var codes = GetPermissions(userId, companyId);
            // Codes are matched exactly, so permission 12 is not satisfied by a stored "123".
            return codes.Contains("*") || codes.Contains(permission.ToString());
        }

        /// <summary>
        /// 没有该权限时需要店长密码
        /// </summary>
        public static bool IsNeedPassword(string userId, string companyId, int permission)
        {
            return !IsHasPermission(userId, companyId, permission);
        }

        /// <summary>
        /// 管理员的权限串为 "*"
        /// </summary>
        public static bool IsAdmin(string userId, string companyId)
        {
            return GetPermissions(userId, companyId).Contains("*");
        }

        private static string[] GetPermissions(string userId, string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var permissions = conn.QueryFirstOrDefault<string>("SELECT Permissions FROM BF_LoginuserPermissions WHERE CompanyId=@companyId AND EtypeId=@userId",
                    new { companyId, userId });
                // A missing row or null value becomes an empty list, so the user has no
                // permissions and is not an admin; " 5 ,7" yields "5" and "7".
                return (permissions ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToArray();
            }
        }
    }
}
