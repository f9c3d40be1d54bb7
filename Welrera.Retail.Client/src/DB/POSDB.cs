using System.Collections.Generic;
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// Reads cash registers (BF_POS) per store and company, each call opening its own connection.
    /// </summary>
    public class POSDB
    {
        /// <summary>
        /// 门店下未删除、未停用的收银台
        /// </summary>
        public List<POSEntity> GetPostListByStoreID(string storeId, string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // An empty list, not null, comes back when the store has no active register.
                return conn.Query<POSEntity>("Select * From BF_POS Where StoreID=@StoreID And CompanyID=@CompanyID And IsDeleted=0 And IsStop=0",
                    new { StoreID = storeId, CompanyID = companyId }).ToList();
            }
        }

        /// <summary>
        /// 公司的收银台数
        /// </summary>
        public int GetPostCount(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // This count includes deleted and stopped registers, so it can exceed the length
                // of GetPostListByStoreID's list.
                return conn.ExecuteScalar<int>("Select Count(0) From BF_POS Where CompanyID=@CompanyID", new { CompanyID = companyId });
            }
        }
    }
}
