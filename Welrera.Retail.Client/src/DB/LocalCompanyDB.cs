/*
 * Looks up and inserts companies in BF_LocalCompany, opening and disposing a fresh DbCreator
 * connection on every call.
 */
using System.Linq;
using Dapper;
using Dapper.Contrib.Extensions;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// 本机登录过的公司（BF_LocalCompany），公司名以小写保存
    /// </summary>
    public class LocalCompanyDB
    {
        public LocalCompanyEntity GetCompanyEntity(string companyName)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only the lookup lowercases the name. CreateCompany inserts the entity as given,
                // so a name stored with capitals would never be found here.
                return conn.Query<LocalCompanyEntity>("Select * From BF_LocalCompany Where CompanyName=@CompanyName",
                    new { CompanyName = companyName.ToLower() }).FirstOrDefault();
            }
        }

        public bool CreateCompany(LocalCompanyEntity entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                conn.Insert(entity);
                // True once Insert returns. A database error surfaces as an exception instead of
                // false.
                return true;
            }
        }
    }
}
