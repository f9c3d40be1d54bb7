using System.Collections.Generic;
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// Reads a company's stores from BF_Store, each call opening its own connection.
    /// </summary>
    public class StoreDB
    {
        /// <summary>
        /// 公司未删除、未停用的门店
        /// </summary>
        public List<StoreEntity> GetStoreList(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only active stores are returned, and a company with none gets an empty list.
                return conn.Query<StoreEntity>("Select * From BF_Store Where CompanyID=@CompanyID And IsDeleted=0 And IsStop=0",
                    new { CompanyID = companyId }).ToList();
            }
        }

        /// <summary>
        /// 公司的门店数
        /// </summary>
        public int GetStores(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Deleted and stopped stores are counted too, unlike GetStoreList.
                return conn.ExecuteScalar<int>("Select Count(0) From BF_Store Where CompanyID=@CompanyID", new { CompanyID = companyId });
            }
        }
    }
}
