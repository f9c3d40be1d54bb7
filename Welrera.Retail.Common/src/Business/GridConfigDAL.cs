/*
 * Loads and saves per-user grid column settings in BF_GridConfig, scoped to the company and user
 * given to the constructor. GetGridConfigModels returns every row for one grid id.
 * SaveGridConfigModels updates the row for one grid column, or inserts it when absent. Both
 * methods open their own connection, log any exception through Loger and do not rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Welrera.Retail.Common.Utils;
using System.Data;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Common.Business
{
    public class GridConfigDAL
    {
        private string companyId;
        private string userId;

        public GridConfigDAL(string companyid, string userId)
        {
            companyId = companyid;
            this.userId = userId;
        }

        /// <summary>
        /// 获取DataGrid上的配置
        /// </summary>
        /// <param name="gid"></param>
        /// <returns></returns>
        public IList<GridConfigEntity> GetGridConfigModels(string gid)
        {
            // An empty or null gid returns null without querying. Null is also returned after a
            // logged failure, so callers must handle null as well as an empty list.
            if (string.IsNullOrEmpty(gid))
            {
                return null;
            }
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    string sql = "SELECT * from BF_GridConfig where  companyId=@companyid and gid=@gid and etypeid=@etypeid";

                    var reader = conn.Query<GridConfigEntity>(sql, new { companyid = companyId, gid = gid, etypeid = userId }, null, true, null, null);

                    if (reader != null)
                    {
                        return reader.ToList();
                    }

                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
            }
            return null;
        }

        /// <summary>
        /// 保存DataGrid上的配置
        /// </summary>
        /// <param name="gid"></param>
        public void SaveGridConfigModels(string gid, GridConfigEntity entity)
        {
            try
            {
                using (IDbConnection conn = DbCreator.GetOpenConn())
                {
                    // A row is identified by company, user, gid and column name; for an existing
                    // row, only the visibility flag and the modification time are updated.
                    string sql = "SELECT * from BF_GridConfig where  companyId=@companyid  and etypeid=@etypeid and gid=@gid and columnname=@columnname";

                    GridConfigEntity valueModel = conn.QueryFirstOrDefault<GridConfigEntity>(sql, new { companyid = companyId, etypeid = userId, gid = gid, columnname = entity.ColumnName }, null, null, null);
                    if (valueModel != null)
                    {

                        sql = "update BF_GridConfig set isvisable=@isvisable,ModifiyTime=@ModifiyTime where  id=@id and companyId=@companyId and etypeid=@etypeid";

                        conn.Execute(sql, new { isvisable = entity.IsVisable, ModifiyTime = DateTime.Now, id = valueModel.ID, companyId = companyId, etypeid = userId }, null, null, null);
                    }
                    else
                    {
                        // For a new row, the method fills the identity and scope fields on the
                        // caller's entity before inserting it, so the passed object is changed.
                        entity.ID = Cuid.NewCuid();
                        entity.CompanyID = companyId;
                        entity.GID = gid;
                        entity.ModifiyTime = DateTime.Now;
                        entity.ETypeID = userId;
                        conn.Insert<GridConfigEntity>(entity);
                    }
                }
            }
            catch (Exception ex) {

                Loger.WriteErrorLog(ex.Message, ex);
            }
        }

       
    }
}
