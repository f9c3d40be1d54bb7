/*
 * Renews the auth tokens of the current company's operators whose tokens expire soon, then writes
 * the new token data back to BF_Operator. DoRefreshToken selects the operators, calls
 * AuthBiz.Refresh for each one in turn with a one-second pause after each successful refresh, and
 * saves every selected row in one update. Msg holds the message of the last refresh exception.
 */
using System;
using System.Linq;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity;
using Welrera.Retail.Entity.Business.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Data;
using Welrera.Retail.Services.Core.Entity;
using OperatorEntity = Welrera.Retail.Entity.Business.Entity.OperatorEntity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class RefreshTokenBiz : IBaseSyncBiz
    {
        public SyncType GetSyncType
        {
            get { return SyncType.TokenRefresh; }
        }

        public bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            return DoRefreshToken();
        }

        private bool DoRefreshToken()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Picks operators whose refresh token is still valid after today's date and whose
                // access token expires before today's date plus three days, compared by SQLite
                // date().
                string sql = "SELECT * FROM BF_Operator where ReExpiresTime > date('now') and TokenExpires< date('now', '+3 day') and CompanyId=@companyId";
                var list = conn.Query<OperatorEntity>(sql, new { companyId = CurrentAuthHelper.CurrentUser.CompanyID });
                if (list == null || list.Count() == 0)
                {
                    return false;
                }
                // A null response or a refresh exception skips that operator without stopping the
                // others.
                list.ToList().ForEach(item =>
                {
                    // A null response or a refresh exception skips that operator; the others are
                    // still refreshed and saved.
                    AuthTokenResponse resp;
                    try
                    {
                        resp = AuthBiz.Refresh(item.ID, item.RefreshToken, "");
                    }
                    catch (Exception ex)
                    {
                        // Each failure overwrites Msg, so only the last exception message is kept.
                        Msg = ex.Message;
                        return;
                    }
                    if (resp == null)
                    {
                        return;
                    }
                    item.AuthTime = resp.TimeStamp;
                    item.AuthToken = resp.Auth_Token;
                    item.RefreshToken = resp.Refresh_Token;
                    // Expiries count from the server timestamp, e.g. Expires_In 7200 gives a
                    // TokenExpires two hours after TimeStamp.
                    item.TokenExpires = resp.TimeStamp.AddSeconds(resp.Expires_In);
                        item.ReExpiresTime = resp.TimeStamp.AddSeconds(resp.Re_Expires_In);
                      //防止并发
                    System.Threading.Thread.Sleep(1000);
                });
                // Every selected operator is written back, skipped ones with their old values, and
                // the method returns true even if every refresh failed.
                conn.Update(list);
                return true;
            }

        }
        public string Msg
        {
            get;
            set;
        }

        /// <summary>
        /// Nothing here sets ErrorCode, so it keeps whatever value it was given from outside.
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }
    }
}
