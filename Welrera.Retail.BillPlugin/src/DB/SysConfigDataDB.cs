/*
 * Reads and writes rows of the BF_SysConfig table for one company, using Dapper queries over a
 * connection from DbCreator.GetOpenConn that each method opens and disposes itself.
 * GetSysConfigEntities fetches the rows for four barcode-scale setting names in one query, and
 * GetSysConfigByName fetches a single named setting. InsertOrUpdate first looks up the row by
 * company and name, then inserts a new row or overwrites the found one.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.BillPlugin.DB
{
    public class SysConfigDataDB
    {
        public List<SysConfigEntity> GetSysConfigEntities(string companyid)
        {
            // The names must match exactly, so a company with none of these settings stored gets
            // an empty list, and one with only some of them gets fewer than four rows.
            string sql = "select * from BF_SysConfig where CompanyId=@CompanyId and (ConfigName =@subNamepre1 or ConfigName =@subNamepre2 or ConfigName =@subNamepre3 or ConfigName =@subNamepre4 )";
            using (var sqlConnection = DbCreator.GetOpenConn())
            {
                var result = sqlConnection.Query<SysConfigEntity>(sql, new
                {
                    CompanyId = companyid,
                    subNamepre1 = "barcodescale_precision",
                    subNamepre2 = "barcodescale_scaleflag",
                    subNamepre3 = "barcodescale_style",
                    subNamepre4 = "barcodescale_weightprecision"
                }).ToList();
                return result;
            }
        }
        public SysConfigEntity GetSysConfigByName(string name, string companyid)
        {
            string sql = "select * from BF_SysConfig where CompanyId=@CompanyId and configname=@name";
            using (var sqlConnection = DbCreator.GetOpenConn())
            {
                // QueryFirstOrDefault returns null when no row matches the name and company, and
                // only the first row when several match.
                var result = sqlConnection.QueryFirstOrDefault<SysConfigEntity>(sql, new
                {
                    name = name,
                    CompanyId = companyid
                });
                return result;
            }
        }
        public void InsertOrUpdate(SysConfigEntity entity)
        {
            string sql = "select * from BF_SysConfig where CompanyId=@CompanyId and configname=@name";
            using (var sqlConnection = DbCreator.GetOpenConn())
            {
                var result = sqlConnection.QueryFirstOrDefault<SysConfigEntity>(sql, new
                {
                    name = entity.ConfigName,
                    CompanyId = entity.CompanyId
                });
                if (result == null)
                {
                    sqlConnection.Insert(entity);
                }
                else
                {
                    // Carries the stored row's ID over to the entity so that the update writes to
                    // the existing record.
                    entity.ID = result.ID;
                    sqlConnection.Update(entity);
                }
            }
        }
    }
}
