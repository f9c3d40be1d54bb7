/*
 * Static Dapper queries against BF_POS and Bf_store, with IDs bound as parameters. The list and
 * store lookups open and dispose their own connection through DbCreator. GetCompany runs on a
 * connection the caller supplies and leaves it open.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MessageCenter.Client.DB
{
    public class MessageCenterDB
    {
        public static object GetCompany(IDbConnection conn,string Id)
        {
            string sql = "select CompanyID from BF_POS where id=@ID";
            // Returns null when no row matches the ID; otherwise it returns a dynamic row carrying
            // the CompanyID column.
            var s = conn.QueryFirstOrDefault(sql, new { ID = Id });
            return s;
        }
        /// <summary>
        /// 根据StoreId获取POS信息
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static List<POSEntity> GetPOSEntities(string storeId, string companyId)
        {
            List<POSEntity> list = null;
            string sql = "select ID,POSName,IsStop,IsDeleted from BF_POS where StoreID=@storeId and CompanyId=@companyId";
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // When the store has no POS rows for this company, the result is an empty list,
                // not null.
                list = conn.Query<POSEntity>(sql, new {storeId= storeId, companyId= companyId }).ToList(); ;
            }
           
            return list;
        }

        /// <summary>
        /// 根据storeId获取Store信息
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static StoreEntity GetStoreInfo(string storeId,string companyId)
        {
            StoreEntity entity = null;
            string sql = "select * from Bf_store where ID=@storeId and CompanyId=@companyId";
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Null when no store row matches both the store ID and the company ID.
                entity = conn.QueryFirstOrDefault<StoreEntity>(sql, new { storeId = storeId, companyId=companyId });
            }
            return entity;
        }
    }
   
}
