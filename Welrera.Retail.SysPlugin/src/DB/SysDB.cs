/*
 * Runs the system plugin's maintenance and settings queries against the local SQLite database
 * through Dapper, opening a fresh connection from DbCreator for each call. The cleanup methods
 * remove one company's uploaded orders together with their combo, detail and payment rows, its old
 * sync logs, or its init rows. RebulidTables instead empties nearly every table, whatever the
 * company. The cutoff for old data is clearTime, which is fixed when the instance is built, so a
 * SysDB kept past midnight keeps the earlier cutoff. The config methods read, create on demand or
 * update BF_SysConfig rows, and GetPayments lists the usable payment types.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.SysPlugin.DB
{
    public class SysDB
    {
        /// <summary>
        /// Cutoff for DeleteOrder and DeleteSyncLog: rows uploaded or created strictly before it
        /// are removed.
        /// </summary>
        DateTime clearTime;
        public SysDB()
        {
            // Midnight seven days before today, in local time. An instance built at 15:00 on day
            // 10 gets 00:00 on day 3, so everything from day 3 onward is kept.
            clearTime = DateTime.Now.Date.AddDays(-7);
        }

        /// <summary>
        /// 清空进销存交易数据
        /// </summary>
        public void DeleteOrder(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Only orders already uploaded (UploadStatus 1) and older than clearTime are
                // picked. When there are none, the method returns before counting anything or
                // starting a transaction.
                var ids = conn.Query<ulong>(
                    "Select ID From BF_Orders Where CompanyId = @CompanyId And UploadStatus =1 And UploadTime < @UploadTime",
                    new { CompanyId = companyId, UploadTime = clearTime }).ToList();
                if (ids.Count == 0) return;
                // Child row counts are taken before the transaction so that each delete below can
                // be checked against them.
                var comboCount = conn.Query<int>(
                    "Select Count(0) From BF_OrderCombos Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }).FirstOrDefault();
                var detailCount = conn.Query<int>(
                    "Select Count(0) From BF_OrderDetail Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }).FirstOrDefault();
                var payCount = conn.Query<int>(
                    "Select Count(0) From BF_OrderPayments Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }).FirstOrDefault();
                // Child rows are deleted before the orders. If any delete removes a different
                // number of rows than was counted, the whole transaction rolls back and the method
                // returns without error. For example, 3 orders with 5 detail rows counted but only
                // 4 deleted leaves every table unchanged.
                var trans = conn.BeginTransaction();
                var count = conn.Execute("Delete From BF_OrderCombos Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }, trans);
                if (count != comboCount)
                {
                    trans.Rollback();
                    return;
                }
                count = conn.Execute("Delete From BF_OrderDetail Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }, trans);
                if (count != detailCount)
                {
                    trans.Rollback();
                    return;
                }
                count = conn.Execute("Delete From BF_OrderPayments Where OrderId In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }, trans);
                if (count != payCount)
                {
                    trans.Rollback();
                    return;
                }
                count = conn.Execute("Delete From BF_Orders Where ID In @Ids And CompanyId=@CompanyId",
                    new { Ids = ids, CompanyId = companyId }, trans);
                // The order delete must match the number of ids selected at the start.
                if (count != ids.Count)
                {
                    trans.Rollback();
                    return;
                }
                trans.Commit();
            }
        }

        /// <summary>
        /// Returns true when any detail line of the company has a negative prop1; a count of zero
        /// gives false.
        /// </summary>
        public bool HasErrorData(string companyid)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var count = conn.ExecuteScalar<int>("select count(*) from bf_orderdetail where prop1<0 and companyid=@companyid", new { companyid = companyid });

                return count > 0;
            }
        }

        // 清空同步日志
        public int DeleteSyncLog(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Returns how many sync log rows created before clearTime were removed.
                return conn.Execute(
                    "Delete From BF_SyncLogs Where CreateTime<@CreateTime And CompanyId=@CompanyId",
                    new { CreateTime = clearTime, CompanyId = companyId });
            }
        }

        /// <summary>
        /// 清空基础数据
        /// </summary>
        public int DeleteSysInit(string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Removes every BF_SysInit row of the company, with no age cutoff, and returns how
                // many were removed.
                return conn.Execute("Delete From BF_SysInit Where CompanyId=@CompanyId",
                    new { CompanyId = companyId });
            }
        }

        public void RebulidTables()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Each table's own CREATE statement is read from sqlite_master first. The table is
                // then dropped and recreated empty with that statement, so all rows go except
                // those in BF_SysConfig and BF_Shortcut, and no company filter applies.
                var result = conn.Query<SqlTable>("SELECT name,sql FROM sqlite_master where type='table' and (name<>'BF_SysConfig' and name<>'BF_Shortcut')").ToList();
                foreach (var item in result)
                {
                    conn.Execute("Drop Table " + item.name);
                    conn.Execute(item.sql);
                }
            }
        }
        public SysConfigEntity GetConfigEntity()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Reads the VersionNumber setting with no company filter and returns null when no
                // such row exists.
                var result = conn.Query<SysConfigEntity>("Select ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName='VersionNumber'").FirstOrDefault();
                return result;
            }
        }


        /// <summary>
        ///  基础配置文件
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public SysConfigEntity GetConfigEntity(string configName, string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                SysConfigEntity entitmy = conn.Query<SysConfigEntity>("Select ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName=@configname And CompanyId=@CompanyId", new { configname = configName, CompanyId = companyId }).FirstOrDefault();
                // A missing setting is created and stored on the spot with value "1" and a fixed
                // comment text, whatever configName was asked for, so callers always get an entity
                // back.
                if (entitmy == null)
                {
                    entitmy = new SysConfigEntity();
                    entitmy.ID = Cuid.NewCuid();
                    entitmy.ConfigName = configName;
                    entitmy.ConfigValue = "1";
                    entitmy.ConfigComment = "客显屏图片显示";
                    entitmy.ModifiedTime = DateTime.Now;
                    entitmy.CompanyId = companyId;
                    conn.Insert(entitmy);
                }

                return entitmy;
            }


        }

        public void UpdateConfigEntity(string configName, string companyId, string value)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Loads the full row so the Contrib update writes it back with only ConfigValue
                // changed. When no row matches, nothing is written and no error is raised.
                SysConfigEntity entitmy = conn.Query<SysConfigEntity>("Select * From BF_SysConfig Where ConfigName=@configname And CompanyId=@CompanyId", new { configname = configName, CompanyId = companyId }).FirstOrDefault();
                if (entitmy != null)
                {
                    entitmy.ConfigValue = value;
                    conn.Update(entitmy);
                }

            }
        }

        public IList<PaymentShowEntity> GetPayments(string companyId)
        {
            //查询sql语句
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // Lists only undeleted payment types with currency '0', leaving out the member
                    // stored-value type by its name. FullName is also aliased as PaymentName for
                    // the display entity.
                    string selectSql = @"SELECT p.*,p.FullName as PaymentName from BF_PaymentType as p
	                           WHERE p.companyId=@companyid and Deleted=0 And currencyid =='0' and fullname<>'会员储值'";
                    var rows = conn.Query<PaymentShowEntity>(selectSql, new { companyid = companyId });

                    return rows.ToList();
                }
            }
            catch (Exception ex)
            {
                Loger.WriteErrorLog(ex.Message, ex);
                // The error is logged and then rethrown with its original stack.
                throw;
            }

        }
    }

    /// <summary>
    /// Holds one sqlite_master row for RebulidTables; the property names match the selected column
    /// names so Dapper can map them.
    /// </summary>
    public class SqlTable
    {
        public string name { get; set; }

        public string sql { get; set; }
    }

}
