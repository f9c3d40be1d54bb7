/*
 * Keeps system configuration entries from the central API in the local BF_SysConfig table and
 * reads them back by name for the constructor's company. QueryNeedSyncData sends the last sync
 * time. SaveData replaces each returned entry by deleting rows with the same name and inserting a
 * new one, then reloads the SysConfigManager caches. SaveRebulidFlag stores one entry the same
 * way. GetRebuildFalg asks the server for its rebuild mode, and ClearAll empties the local tables.
 * Each database method opens its own connection through DbCreator.
 */
namespace Welrera.Retail.Services.Core.Biz
{
    using System;
    using System.Data;
    using System.Linq;
    using CentralApiSdk;
    using CentralApiSdk.Request;
    using CentralApiSdk.Response;
    using Entity;
    using Welrera.Retail.Common;
    using Welrera.Retail.Common.Business;
    using Welrera.Retail.Common.Utils;
    using Welrera.Retail.Services.Core.Utils;
    using Dapper;
    using Dapper.Contrib.Extensions;
    using Welrera.Retail.Common.Helper;
    using System.Web.Script.Serialization;
    using Welrera.Retail.Entity;

    public class SysConfigBiz : CommonEntitySyncBiz<SysConfigDataResponse>
    {
        public SysConfigBiz(string companyId, string userToken)
            : base(companyId, userToken)
        { }

        public override SyncType GetSyncType
        {
            get { return SyncType.SysConfig; }
        }

        public override WelreraResult<SysConfigDataResponse> QueryNeedSyncData(Entity.SyncCurrentStatusEntity syncStatusEntity)
        {
            // The stored last sync time is converted by TimeHelper.ToGmtTimestampDelay, and it is
            // the only filter sent. No paging is used for this sync type.
            var request = new SysConfigDataRequest { LastSyncTime = TimeHelper.ToGmtTimestampDelay(syncStatusEntity.LastSyncTime) };
        
            var result = this.ClientExcute(request, this.userToken);

 
            return result;
        }

        public override bool SaveData(SysConfigDataResponse result, bool isFullSync)
        {
            // A null response writes nothing, does not reload the caches and reports false.
            if (result == null)
            {
                return false;
            }

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                IDbTransaction transaction = conn.BeginTransaction();

                foreach (var entity in result.SysConfigList)
                {
                    var entityNew = new SysConfigEntity();
                    // Every save gets a new Cuid, so a row's ID changes on each sync. Lookups
                    // therefore go by ConfigName and CompanyId, not by ID.
                    entityNew.ID = Cuid.NewCuid();
                    entityNew.ConfigName = entity.SubName;
                    entityNew.ConfigValue = entity.SubValue;
                    entityNew.ConfigComment = entity.SubComment;
                    entityNew.ModifiedTime = DateTime.Now;
                    entityNew.CompanyId = companyId;

                    // Deleting by name before inserting keeps one row per name for this company.
                    // If the list repeats a name, the later entry deletes the earlier one, so the
                    // last value wins.
                    DeleteSysConfig(conn, entity.SubName);
                    conn.Insert(entityNew);

                        if (entityNew.ConfigName == "IsHomeTextiles")
                        {
                            // Only the exact string "1" turns the flag on. "0", "true", an empty
                            // string and null all give false.
                            var par = entityNew.ConfigValue == "1" ? true : false;

                            // The flag is pushed onto the logged-in user at once, before the
                            // transaction commits.
                            CurrentAuthHelper.CurrentUser.IsHomeTextile = par;
                        }
                }

                transaction.Commit();
            }

            // The managers reload only after the commit and after the connection is disposed, so
            // they see the new values.
            SysConfigManager.InitSysConfig();
            SysConfigManager.InitCumulationConfig();

            return true;
        }

        public string GetRebuildFalg()
        {
            // Returns null when the server is not connected or the response is empty. This call
            // uses the current user's AuthToken, not the userToken field.
            if (ClientUtils.ServerConnected())
            {
                var requestGetRebuildFalgRequest = new GetRebuildFalgRequest();
                var client = ClientUtils.CreateClient();

                var response = client.Execute(requestGetRebuildFalgRequest, CurrentAuthHelper.CurrentUser.AuthToken);

                if (response.Response != null)
                {
                    var resFalg = response.Response;
                    return resFalg.SysConfigMode.SubValue;
                }
            }
            return null;
        }

        public void ClearAll()
        {

            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
            
                // Reads the name and stored CREATE statement of every table except the three kept
                // ones. Each table is dropped and then recreated from its own statement, which
                // empties it but keeps its columns.
                var tables = conn.Query<SqlTable>(("SELECT name,sql FROM sqlite_master where type='table' and (name<>'BF_SysConfig' " +
                    "and name<>'BF_Shortcut' and name<>'BF_LocalCompany')")).ToList();
                foreach (var tab in tables)
                {
                    // Doubling embedded quotes keeps the name a single quoted identifier. For
                    // example, a"b becomes "a""b".
                    conn.Execute("Drop Table \"" + tab.name.Replace("\"", "\"\"") + "\"");
                    conn.Execute(tab.sql);
                }
            }
        }

        private void DeleteSysConfig(IDbConnection conn, string cfName)
        {
            // The delete is scoped to both company and name, so other companies' rows with the
            // same name stay.
            var sqlDelete = @"delete from BF_SysConfig where companyid=@companyid and ConfigName=@configName";
            conn.Execute(sqlDelete, new { companyid = companyId, configName = cfName });
        }

        public SysConfigEntity GetConfigEntityBiz()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "Select ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName='comboPrintConfig' and CompanyId=@companyid";
                // FirstOrDefault returns null when this company has no comboPrintConfig row.
                return conn.Query<SysConfigEntity>(sql, new { companyid = companyId }).FirstOrDefault();
            }
        }
        /// <summary>
        /// Unlike the other readers, this one takes the company id as an argument instead of using
        /// the field.
        /// </summary>
        public SysConfigEntity GetConfigRebuildflag(string CompanyId)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "Select ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName='rebuildflag' and CompanyId=@companyid";
                return conn.Query<SysConfigEntity>(sql, new { companyid = CompanyId }).FirstOrDefault();
            }
        }
        public SysConfigEntity GetSysConfigByName(string subName)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "Select ConfigName,ConfigValue,ConfigComment From BF_SysConfig Where ConfigName=@configName and CompanyId=@companyid";
                return conn.Query<SysConfigEntity>(sql
                    , new { companyid = companyId, configName = subName }).FirstOrDefault();
            }
        }

        /// <summary>
        /// The caller's ID and ModifiedTime are ignored, and a new ID and the current time are
        /// stored. The SysConfigManager caches are not reloaded here.
        /// </summary>
        public void SaveRebulidFlag(SysConfigEntity entity)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                IDbTransaction transaction = conn.BeginTransaction();

                var entityNew = new SysConfigEntity();
                entityNew.ID = Cuid.NewCuid();
                entityNew.ConfigName = entity.ConfigName;
                entityNew.ConfigValue = entity.ConfigValue;
                entityNew.ConfigComment = entity.ConfigComment;
                entityNew.ModifiedTime = DateTime.Now;
                entityNew.CompanyId = companyId;

                DeleteSysConfig(conn, entity.ConfigName);
                conn.Insert(entityNew);

                transaction.Commit();
            }
        }

    }

    /// <summary>
    /// The lower-case property names match sqlite_master's name and sql columns, so Dapper can map
    /// rows onto them.
    /// </summary>
    public class SqlTable
    {
        public string name { get; set; }
        public string sql { get; set; }
    }
}
