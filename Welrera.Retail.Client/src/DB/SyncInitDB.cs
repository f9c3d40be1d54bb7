/*
 * Supplies the store and register choices offered at login. The list and the count of registers
 * share one join and filter.
 */
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Client.DB
{
    /// <summary>
    /// 登录时可选的门店和收银台（未删除、未停用）
    /// </summary>
    public class SyncInitDB
    {
        /// <summary>
        /// Shared FROM and WHERE keep GetPOSs and GetStorePosData in step. A register counts only
        /// when it and its store are both neither deleted nor stopped.
        /// </summary>
        private const string PosSql = @"From BF_POS p Inner Join BF_Store st On st.ID=p.StoreID
                      Where p.CompanyID=@CompanyId And p.IsDeleted=0 And p.IsStop=0 And st.IsDeleted=0 And st.IsStop=0";

        public List<SysInitEnity> GetPOSs(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The aliases map the joined columns onto SysInitEnity's property names, so each
                // row is one selectable store-and-register pair.
                return conn.Query<SysInitEnity>("Select p.StoreID as StoreId,p.ID as POSId,p.POSName as PosName,p.POSCode,st.StoreCode,st.StoreName " + PosSql,
                    new { CompanyId = companyId }).ToList();
            }
        }

        public List<SysInitEnity> GetStore(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Stores are listed whether or not they have any active register.
                return conn.Query<SysInitEnity>("Select ID as StoreId,StoreName,StoreCode From BF_Store Where CompanyID=@CompanyId And IsDeleted=0 And IsStop=0",
                    new { CompanyId = companyId }).ToList();
            }
        }

        /// <summary>
        /// 可用的收银台数
        /// </summary>
        public int GetStorePosData(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Always equals GetPOSs(companyId).Count for the same data.
                return conn.ExecuteScalar<int>("Select Count(0) " + PosSql, new { CompanyId = companyId });
            }
        }
    }
}
