/*
 * Reads store (门店) rows from BF_Store for pickers and lookups, always limited to one company and
 * to stores that are neither deleted nor stopped. Each method opens its own connection through
 * DbCreator. Every method except the count maps only ID, StoreName and StoreCode into StoreEntity.
 */
using Welrera.Retail.Entity;
using System.Collections.Generic;
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.BillPlugin.DB
{
    public class SelectStoreDB
    {
        /// <summary>
        /// 门店List
        /// </summary>
        public List<StoreEntity> GetStoreList(string companyId, string filter)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                string strFilter = string.Empty;
                string likeFilter = null;
                string strSql = @"select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and isdeleted=0 and isstop=0 ";
                // Only a null or empty filter skips the name and code match; a whitespace-only
                // filter still builds a like pattern.
                if (!string.IsNullOrEmpty(filter))
                {
                    likeFilter = StringUtils.GetLikeStr(filter);
                    strFilter = " and (StoreName like @likeFilter or StoreCode like @likeFilter ) ";
                }
                // likeFilter stays null when no filter clause is added, and the SQL then does not
                // reference it.
                return conn.Query<StoreEntity>(strSql + strFilter, new { CompanyId = companyId, likeFilter = likeFilter }).ToList();
            }
        }

        /// <summary>
        /// 门店List
        /// </summary>
        public List<StoreEntity> GetUserStoreList(string companyId, string etypeId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Drops stores that BF_BaseInfo_forbid lists for this employee with xtype 2.
                string sql = @"select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and isdeleted=0 and isstop=0 

                and id not in (select xtypeid from  BF_BaseInfo_forbid fb where  fb.xtype= 2 and fb.etypeid=@etypeid)";
                return conn.Query<StoreEntity>(sql, new { CompanyId = companyId, etypeid = etypeId }).ToList();
            }
        }

        /// <summary>
        /// 门店List
        /// </summary>
        public StoreEntity GetStoreByName(string companyId, string storeName)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                string strSql = @"select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and StoreName =@StoreName and isdeleted=0 and isstop=0 ";
                string strFilter = string.Empty;
                // Uses an exact name match; when several stores share a name the first row is
                // used, and null comes back when none match.
                return conn.Query<StoreEntity>(strSql + strFilter, new { CompanyId = companyId, StoreName = storeName }).FirstOrDefault();
            }
        }

        public StoreEntity GetStore(string companyId, string storeId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Returns null when the id is unknown or the store is deleted or stopped.
                var list = conn.Query<StoreEntity>("select ID,StoreName,StoreCode From BF_Store where CompanyId=@CompanyId and ID=@id and isdeleted=0 and isstop=0", new { CompanyId = companyId, id = storeId }).ToList();
                if (list != null && list.Any())
                {
                    return list[0];
                }
                return null;
            }
        }

        /// <summary>
        /// 获取门店总数
        /// </summary>
        /// <param name="companyId">公司ID</param>
        /// <returns></returns>
        public int GetStoresCount(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Counts stores that are neither deleted nor stopped, like the lists above.
                return conn.Query<int>("select count(0) from BF_Store where companyId=@companyId and isdeleted=0 and isstop=0", new { companyId = companyId }).FirstOrDefault();
            }
        }
    }

}
