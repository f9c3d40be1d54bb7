/*
 * Holds process-wide sync credentials in static fields: the cached list of operators with
 * unexpired tokens and the SyncProfileEntity naming the company, operator and token for sync.
 * InitSyncAuthData loads both from the local database, GetCurrentEmployeeAuthData picks one
 * operator and refreshes its token when close to expiry, and SyncProfile lazily builds a
 * company-only profile when nothing has set one. Each entry point that sets the profile replaces
 * it, so the profile reflects the last such call.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    public class SyncAuthHelper
    {
        private static SyncProfileEntity mSyncProfile;

        private static List<OperatorEntity> employeeList;

        public static void InitSyncAuthData()
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                var company=InitCompanyData(conn);
                // date('now') is evaluated by the database; the newest authorization comes first,
                // so First() below picks the operator who authorized most recently.
                var OperatorSql = @"select * from BF_Operator where companyid=@companyid and TokenExpires>date('now') order by AuthTime desc";

                var employees = conn.Query<OperatorEntity>(OperatorSql, new { companyid = company.CompanyId });
                // An empty result throws, leaving any earlier cached list and profile in place.
                if (employees==null||employees.Count()==0)
                {
                    Loger.WriteSyncErrorLog("没有授权用户.");
                    throw new Exception("没有授权用户,请尝试重新登录");
                }
                employeeList = employees.ToList();

                mSyncProfile = new SyncProfileEntity();
                var employee = employeeList.First();
                mSyncProfile.AuthToken = employee.AuthToken;
                mSyncProfile.CompanyID = employee.CompanyID;
                mSyncProfile.CreatorID = employee.ID;
            }
        }

        /// <summary>
        /// Reads the single initialization row and throws when it is missing or has no CompanyId,
        /// which stops both callers.
        /// </summary>
        private static SysInitEnity InitCompanyData(IDbConnection conn)
        {
            var sql = "select * from BF_SysInit limit 1";

            var company = conn.QueryFirstOrDefault<SysInitEnity>(sql);
            if (company == null || string.IsNullOrEmpty(company.CompanyId))
            {
                Loger.WriteSyncErrorLog("系统未初始化.");
                throw new Exception("系统未初始化.");
            }
            return company;
        }

        public static string GetCurrentEmployeeAuthData(string etypeid)
        {
            // The operator cache is filled lazily on first use.
            if (employeeList == null || employeeList.Count == 0)
            {
                InitSyncAuthData();
            }
            var curentEmployee = employeeList.Find(e => e.ID.Equals(etypeid));
            if (curentEmployee == null)
            {
                throw new  Exception("没有找到操作员信息");

            }
            // Refreshes when the token expires within the next day and the refresh token is still
            // valid; for example TokenExpires now+12h with ReExpiresTime next week refreshes,
            // while TokenExpires now+3 days does not.
            if (curentEmployee.TokenExpires<DateTime.Now.AddDays(1)&&curentEmployee.ReExpiresTime>DateTime.Now)
            {
                var refreshResult=AuthBiz.Refresh(curentEmployee.ID,curentEmployee.RefreshToken);
                AuthBiz.UpdateOperatorToken(curentEmployee.ID, refreshResult);
                // Reloads the cache so it holds the stored new token; if the operator is gone from
                // the reloaded list the old object is kept, and the refreshed token is set on it
                // either way.
                InitSyncAuthData();
                curentEmployee = employeeList.Find(e => e.ID.Equals(etypeid)) ?? curentEmployee;
                curentEmployee.AuthToken = refreshResult.Auth_Token;
            }
            mSyncProfile = new SyncProfileEntity();
            mSyncProfile.AuthToken = curentEmployee.AuthToken;
            mSyncProfile.CompanyID = curentEmployee.CompanyID;
            mSyncProfile.CreatorID = curentEmployee.ID;
                   
            return curentEmployee.AuthToken;
        }
        public static void InitSyncAuthData(string companyId, string authToken)
        {

            // Sets a profile without CreatorID and leaves the operator cache untouched.
            mSyncProfile = new SyncProfileEntity();
            mSyncProfile.CompanyID = companyId;
            mSyncProfile.AuthToken = authToken;
        }

        public static SyncProfileEntity SyncProfile
        {
            get
            {
                // The fallback profile carries only the company ID, with no token or creator.
                if (mSyncProfile == null)
                {
                    using (var conn = DbCreator.GetOpenConn())
                    {
                        var company = InitCompanyData(conn);
                        mSyncProfile = new SyncProfileEntity
                        {
                            CompanyID=company.CompanyId

                        };
                    }
                }
                return mSyncProfile;
            }
        }
    }
}
