/*
 * Reads a store's storepass column by store id, opening its own connection through DbCreator; null
 * comes back when no store has that id.
 */
using Welrera.Retail.Common.Utils;
using Dapper;
using System.Linq;

namespace Welrera.Retail.BillPlugin.DB
{
    public class StorePassDB
    {
        /// <summary>
        /// 通过门店id获取密码
        /// </summary>
        /// <param name="storeId"></param>
        /// <returns></returns>
        public string GetPassByStoreId(string storeId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // No company or deleted filter applies, so the id alone selects the row.
                string sql = "select storepass from BF_Store where id=@storeid";
                return conn.Query<string>(sql, new { storeid = storeId }).FirstOrDefault();
            }
        }


    }
}
