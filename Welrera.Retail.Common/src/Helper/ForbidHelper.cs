/*
 * Queries BF_BaseInfo_forbid on a fresh open connection for type-2 rows that match the current
 * user, the company and the given store id.
 */
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Entity;
using System.Data;
using Dapper;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Common.Helper
{
    public class ForbidHelper
    {
        //判断门店是否被禁用
        public static bool HasStoreForbid(string storeid)
        {
            string sql = "select * from BF_BaseInfo_forbid where xtype=2 and etypeid=@etypeid and companyid=@companyid and xtypeid=@xtypeid";
            using(IDbConnection conn = DbCreator.GetOpenConn())
            {
                IEnumerable<ForbidEntity> forbidStoreList = conn.Query<ForbidEntity>(sql, new { etypeid = CurrentAuthHelper.CurrentUser.UserID, companyid = CurrentAuthHelper.CurrentUser.CompanyID,xtypeid = storeid }, null, true, null, null);
                if (forbidStoreList == null && forbidStoreList.Any() == false)
                {
                    return true;
                }
                else
                {
                    // Returns true when no returned row's Xtypeid, as a string, equals storeid,
                    // and false when one does. For example, a single row whose Xtypeid matches
                    // gives false.
                    return !forbidStoreList.Where(x => x.Xtypeid.ToString() == storeid).Any();
                }
            }

        }
    }
}
