/*
 * Polls the server for single sign-on status and closes the client when the same user is reported
 * signed in from another machine. QueryNeedSyncData sends the MAC address, user name, POS id and
 * login type; for login types 1 and 3 a LoginStatus of 0 with a different MacIp sends an
 * ExitApplication message to UserExitPlugin. SaveData does not use the response and only makes
 * sure the SyncTimeLoginStatus setting exists in bf_sysconfig, adding it with a value of 10 when
 * absent.
 */
using System;
using System.Linq;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Entity;
using Dapper;
using Dapper.Contrib.Extensions;
using System.Data;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Message;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 刷新登录单点登录状态
    /// </summary>
    public class LoginStatusBiz : CommonEntitySyncBiz<RetailLoginStatusResponse>
    {
        /// <summary>
        /// Only the values 1 and 3 trigger the status check; any other type just sends the request.
        /// </summary>
        private int loginType = 0;
        public LoginStatusBiz(string companyId, string userToken,int type)
            : base(companyId, userToken)
        {
            loginType = type;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.LoginStatus; }
        }

        public override WelreraResult<RetailLoginStatusResponse> QueryNeedSyncData(Entity.SyncCurrentStatusEntity syncStatusEntity)
        {
            RetailLoginStatusRequest request = new RetailLoginStatusRequest();
            // The MAC address is looked up once and cached on the current user; when it comes back
            // empty, ClientCompanyID is sent and cached instead.
            if (CurrentAuthHelper.CurrentUser.MacIp == null)
            {
                string mac = NetworkUtils.GetMac();
                if (string.IsNullOrEmpty(mac))
                {
                    mac = CurrentAuthHelper.CurrentUser.ClientCompanyID;
                }
                request.MacIp = mac;
                CurrentAuthHelper.CurrentUser.MacIp = mac;
            }
            else
            {
                request.MacIp = CurrentAuthHelper.CurrentUser.MacIp;
            }
            request.UserName = CurrentAuthHelper.CurrentUser.UserName;
            request.PosID = Convert.ToUInt64(CurrentAuthHelper.CurrentUser.PosID);
            request.LoginType =loginType;
            var ret = this.ClientExcute(request, userToken);

            // LoginType 1 and 3 (pos) differ only in the message text sent to UserExitPlugin.
            // An error result or a null response is returned as it is, without a status check.
            if (ret == null || ret.Response == null)
            {
                return ret;
            }
            if (loginType == 1)
            {
                if (ret.Response.LoginStatus == 0)
                {
                    // MacIp values are compared case-insensitively via ToUpper, e.g. "aa-bb" and
                    // "AA-BB" count as the same machine.
                    if (ret.Response.MacIp.ToUpper() != CurrentAuthHelper.CurrentUser.MacIp.ToUpper())
                    {
                        var plugin = new PluginMessage() { Message = "loginout", UniqueMark = "UserExitPlugin" };
                        MessagerManager.SendMessage(new MainMessage() { Sender = plugin, Type = MessageType.ExitApplication });
                    }
                }
            }
            if (loginType == 3)//pos
            {
                if (ret.Response.LoginStatus == 0)
                {
                    if (ret.Response.MacIp.ToUpper() != CurrentAuthHelper.CurrentUser.MacIp.ToUpper())
                    {
                        var plugin = new PluginMessage() { Message = "loginoutPos", UniqueMark = "UserExitPlugin" };
                        MessagerManager.SendMessage(new MainMessage() { Sender = plugin, Type = MessageType.ExitApplication });
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Any non-empty stored value is kept as it is; both paths return true.
        /// </summary>
        public override bool SaveData(RetailLoginStatusResponse result, bool isFullSync)
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                string sql = "select configvalue from bf_sysconfig where configname=@configname";
                var time = conn.QueryFirstOrDefault<string>(sql, new
                {
                    configname = "SyncTimeLoginStatus"
                });
                if (!string.IsNullOrEmpty(time))
                {
                    return true;
                }
                SysConfigEntity configEntiy = new SysConfigEntity();
                configEntiy.ID = Cuid.NewCuid();
                configEntiy.ConfigValue = "10";//默认给个10s
                configEntiy.ConfigName = "SyncTimeLoginStatus";
                configEntiy.ModifiedTime = DateTime.Now;
                configEntiy.ConfigComment = "单点登录轮询时间";
                conn.Insert(configEntiy);
                return true;
            }
        }


    }
}
