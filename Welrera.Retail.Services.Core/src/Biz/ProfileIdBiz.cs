/*
 * Verifies the current user token with the central API to obtain the profile id, then writes that
 * id into the in-memory current user and into the company's BF_SysInit row. QueryNeedSyncData only
 * logs when no result comes back. SaveData rejects a missing response or a zero id before it
 * changes anything.
 */
using System;
using System.Data;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Dapper;

namespace Welrera.Retail.Services.Core.Biz
{
    public class ProfileIdBiz
        : CommonEntitySyncBiz<TokenVerifyResponse>
    {
        public ProfileIdBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.ProfileID; }
        }
        public override CentralApiSdk.WelreraResult<TokenVerifyResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {

            TokenVerifyRequest request = new TokenVerifyRequest();
            // Fixed loopback client address, with the local time formatted as yyyy-MM-dd HH:mm:ss.
            request.ClientIp = "127.0.0.1";
            request.AuthToken = userToken;
            request.Timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var result = ClientExcute(request, userToken);
            // A null result is logged but still returned to the caller.
            if (result == null)
            {
                Loger.WriteErrorLog("获取ProfileID失败！");

            }
            return result;

        }

        /// <summary>
        /// 保存数据并存储到缓存
        /// </summary>
        /// <param name="result"></param>
        /// <param name="isFullSync"></param>
        /// <returns></returns>
        public override bool SaveData(TokenVerifyResponse result, bool isFullSync)
        {
            // A ProfileId of 0 counts as failure, the same as a missing response.
            if (result == null || result.Response == null || result.Response.ProfileId == 0)
            {
                Loger.WriteErrorLog("获取ProfileID失败！");
                return false;
            }
            // The in-memory user is updated before the database write, so if the update below
            // throws, the in-memory value has already changed.
            CurrentAuthHelper.CurrentUser.ProfileID = result.Response.ProfileId.ToString();
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                IDbTransaction tran = conn.BeginTransaction();
                try
                {
                    // The company id comes from the current user, not from this instance's
                    // companyId.
                    string sql = "update BF_SysInit set ProfileId=@proId where CompanyID=@companyId";
                    conn.Execute(sql, new { proId = result.Response.ProfileId, companyId = CurrentAuthHelper.CurrentUser.CompanyID });
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    throw ex;
                }
            }
            return true;
        }
    }
}
