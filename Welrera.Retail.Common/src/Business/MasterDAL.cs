/*
 * Reads and writes cashier and configuration rows in the local database. Each method opens and
 * disposes its own connection from DbCreator, so the calls share no state and can run in any
 * order. Cashier rows are found either through a store's master link or by ID. The two update
 * methods differ in who supplies the modification time.
 */
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity.Business.Entity;
using Dapper;
using log4net;
using System;
using System.Linq;

namespace Welrera.Retail.Common.Business
{
    public class MasterDAL
    {
        /// <summary>
        /// 门店店长获取
        /// </summary>
        /// <param name="storeId"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public OperatorEntity GetStoreMaster(string storeId, string companyId)
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    // The left join keeps the store row even when it has no master, or its master
                    // belongs to another company. In that case the query still returns a row whose
                    // operator columns are all null. No row comes back only when the store itself
                    // is not found.
                    string strSql = @"SELECT b.* from BF_Store a left join  BF_Operator b on a.masterid=b.id and b.companyId=@companyid where a.companyId=@companyid and a.id=@storeid limit 1";
                    var storeValue = new { companyid = companyId, storeid = storeId };
                    var operatorEntity = conn.QueryFirstOrDefault<OperatorEntity>(strSql, storeValue);
                    return operatorEntity;
                }
            }
            catch (Exception ex)
            {
                // Logged here, then rethrown with throw; so the caller still receives the original
                // exception.
                Loger.WriteErrorLog(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// 更新本地收银员信息
        /// </summary>
        /// <param name="operatorEntity"></param>
        /// <returns></returns>
        public int UpdateOperatorEntity(OperatorEntity operatorEntity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Matches on ID alone, with no company filter. The result is the affected-row
                // count, so 0 means no operator with that ID exists locally.
                var sqlString = @"Update BF_Operator Set LoginPass=@LoginPass,AuthToken=@AuthToken,RefreshToken=@RefreshToken,AuthTime=@AuthTime,
TokenExpires = @TokenExpires,ReExpiresTime = @ReExpiresTime,ModifiedTime = @ModifiedTime Where Id = @Id";
                // ModifiedTime is taken from the entity, so the caller must set it first.
                // UpdatePassword, by contrast, stamps the current time itself.
                return conn.Execute(sqlString, new {
                    LoginPass = operatorEntity.LoginPass,
                    AuthToken = operatorEntity.AuthToken,
                    RefreshToken = operatorEntity.RefreshToken,
                    AuthTime = operatorEntity.AuthTime,
                    TokenExpires = operatorEntity.TokenExpires,
                    ReExpiresTime = operatorEntity.ReExpiresTime,
                    ModifiedTime = operatorEntity.ModifiedTime,
                    Id = operatorEntity.ID});
            }
        }

        /// <summary>
        /// 更新收营员的登录密码(离线情况下)
        /// </summary>
        /// <param name="password"></param>
        /// <param name="Id"></param>
        /// <returns></returns>
        public int UpdatePassword(string password, string Id)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var sqlString = @"Update BF_Operator Set LoginPass=@LoginPass,ModifiedTime = @ModifiedTime Where ID = @ID";
                return conn.Execute(sqlString, new { LoginPass = password, ModifiedTime = DateTime.Now, ID = Id });
            }
        }

        /// <summary>
        /// 取得本地版本号
        /// </summary>
        /// <returns></returns>
        public static string GetLocalVersionNumber()
        {
            try
            {
                using (var conn = DbCreator.GetOpenConn())
                {
                    string strSql = @"select ConfigComment from bf_sysconfig where configname=@configname";
                    // Reads the ConfigComment column of the VersionNumber row, not ConfigValue,
                    // and gives null when that row is absent.
                    var retValue = conn.QueryFirstOrDefault<string>(strSql, new { configname = "VersionNumber" });
                    return retValue;
                }
            }
            catch
            {
                // Any failure, including a connection that cannot open, yields an empty string.
                // Callers therefore see null for a missing row and an empty string for an error.
                return "";
            }
        }

        /// <summary>
        /// 配置的Screen回显示方式
        /// </summary>
        /// <param name="configName"></param>
        /// <param name="companyId"></param>
        /// <returns></returns>
        public static string GetConfigScrenValue(string configName, string companyId)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Scoped to one company and null when no row matches. Unlike
                // GetLocalVersionNumber, any exception propagates to the caller.
                var data = conn.Query<string>(@"Select ConfigValue From BF_SysConfig Where ConfigName=@configname And CompanyId=@CompanyId",
                    new { configname = configName, CompanyId = companyId }).FirstOrDefault();
                return data;
            }
        }
    }
}
