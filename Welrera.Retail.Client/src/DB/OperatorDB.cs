/*
 * Caches operators in BF_Operator so a login can be checked locally. Lookups go by company, name
 * and encrypted password, or by ID, and there are insert, update and a per-company existence
 * check. Every method uses its own short-lived connection.
 */
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// 本地缓存的登录职员（BF_Operator）
    /// </summary>
    public class OperatorDB
    {
        /// <summary>
        /// 按公司名、职员名和加密密码取职员，离线登录用
        /// </summary>
        public OperatorEntity GetOperatorEntity(string companyName, string fullName, string loginPass)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // All three values must match exactly. The password must already be encrypted the
                // same way as the stored one, and companyName is not lowercased here, unlike in
                // LocalCompanyDB.
                return conn.Query<OperatorEntity>("Select * From BF_Operator Where CompanyName=@CompanyName And FullName=@FullName And LoginPass=@LoginPass",
                    new { CompanyName = companyName, FullName = fullName, LoginPass = loginPass }).FirstOrDefault();
            }
        }

        /// <summary>
        /// 按职员ID取职员
        /// </summary>
        public OperatorEntity GetOperatorEntity(ulong employeeId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The ulong is bound as its decimal string, for example 12345 becomes "12345".
                return conn.Query<OperatorEntity>("Select * From BF_Operator Where ID=@ID", new { ID = employeeId.ToString() }).FirstOrDefault();
            }
        }

        public void AddOperator(OperatorEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Insert(entity);
            }
        }

        public void UpdateOperator(OperatorEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Dapper.Contrib matches the row by the entity's key property, so the row must
                // already exist for anything to change.
                conn.Update(entity);
            }
        }

        /// <summary>
        /// 该公司是否有职员登录过本机
        /// </summary>
        public bool IsHadOperator(string companyName)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Any count of one or more gives true. For example, three cached operators for the
                // company give 3 > 0.
                return conn.ExecuteScalar<int>("Select Count(0) From BF_Operator Where CompanyName=@CompanyName", new { CompanyName = companyName }) > 0;
            }
        }
    }
}
