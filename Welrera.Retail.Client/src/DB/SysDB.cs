/*
 * Empties the local database by dropping each table and recreating it from its stored definition,
 * leaving four tables untouched.
 */
using System.Linq;
using Dapper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Client.DB
{
    public class SysDB
    {
        /// <summary>
        /// 清空并重建除 BF_SysConfig、BF_Shortcut 和登录用的 BF_Operator、BF_LocalCompany 外的所有表
        /// </summary>
        public void RebulidTables()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // The sql column of sqlite_master holds each table's CREATE statement. Running it
                // after the drop gives an empty table with the same schema.
                var result = conn.Query<SqlTable>("SELECT name,sql FROM sqlite_master where type='table' and (name<>'BF_SysConfig' and name<>'BF_Shortcut')").Where(t => t.name != "BF_Operator" && t.name != "BF_LocalCompany").ToList();
                foreach (var item in result)
                {
                    // Table names are joined into the statement as they come, without quoting.
                    conn.Execute("Drop Table " + item.name);
                    conn.Execute(item.sql);
                }
            }
        }
    }
}
