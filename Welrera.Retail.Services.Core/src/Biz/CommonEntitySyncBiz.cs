/*
 * Provides the shared base for one sync type: each derived class names its SyncType, fetches data
 * from the central API and saves it locally. DoSyncData first compares the rebuild flag with the
 * company's stored config and may ask the user-exit plugin to run, then calls QueryNeedSyncData
 * and passes a non-null response to SaveData. Derived queries can go through ClientExcute, which
 * executes the request with the instance's client, may switch the global web address to a redirect
 * target, logs failures and turns every error into an exception.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Response;
using System;
using System.Data.SqlClient;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// 通用数据上传、下载同步实现类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class CommonEntitySyncBiz<T> : IBaseSyncBiz where T : CentralApiSdk.WelreraResponse
    {
        //客户端
        private CentralApiSdk.IWelreraClient client;
        //商家ID
        protected string companyId;
        //门店token
        protected string userToken;

        public CommonEntitySyncBiz(string companyId, string userToken)
		{
            // The client is created once per instance, and every ClientExcute call on this
            // instance reuses it.
            client = ClientUtils.CreateClient();
            this.companyId = companyId;
            this.userToken = userToken;
        }

        public virtual bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            var syncSys = new SysConfigBiz(this.companyId, CurrentAuthHelper.CurrentUser.AuthToken);
           string sourceVal= syncSys.GetRebuildFalg();
            SysConfigEntity sysEntity = syncSys.GetConfigRebuildflag(CurrentAuthHelper.CurrentUser.CompanyID);
            // && binds tighter than ||, so the plugin message is sent when the flag is non-empty
            // and either no config row exists or its ConfigValue differs; e.g. flag "2" with
            // stored "1" sends it, and with stored "2" it does not.
            if (!string.IsNullOrEmpty(sourceVal)
                     && (sysEntity != null && sourceVal != sysEntity.ConfigValue || sysEntity == null))
            {
                var pluginMsg = new Common.Message.PluginMessage
                {
                    Message = "loginoutflag",
                    UniqueMark = "UserExitPlugin"
                };
                Common.Message.MessagerManager.SendMessage(new Common.Message.MainMessage
                {
                    Sender = pluginMsg,
                    Type = Common.Message.MessageType.RunPlugin
                });
            }

            WelreraResult<T> Result = QueryNeedSyncData(syncStatusEntity);
            // An error result stops the run with an exception carrying type, code and message;
            // SyncFactory catches it and records the message in the sync log.
            if (Result.IsError)
            {
                throw new Exception(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2}", GetSyncType.ToString(), Result.ErrorCode, Result.ErrorMessage));
            }
            if (Result.Response != null)
            {
                // A null response counts as nothing updated rather than as a failure.
                return SaveData(Result.Response, syncStatusEntity.IsFullSync);
            }
            return false;
        }
        /// <summary>
        /// 客户端请求
        /// </summary>
        /// <param name="request"></param>
        protected WelreraResult<T> ClientExcute(IWelreraRequest<T> request, string token)
        {

            WelreraResult<T> Result;
            try
            {
                Result = client.Execute<T>(request, token);
                // A returned TargetUrl is probed only while the ClientUtils counter is below 3, so
                // at most three redirect checks happen while that counter lives; the global
                // address changes only if the probe succeeds.
                if (!string.IsNullOrEmpty(Result.TargetUrl) && ClientUtils.targetConfirm < 3)
                {
                    ClientUtils.targetConfirm++;
                    if (ClientUtils.ImmediatelyServerConnected(Result.TargetUrl, 5))
                    {
                        AuthParameters.WebAddress = Result.TargetUrl;
                    }
                }
            }
            catch (Exception e)
            {
                #region Loger
                Loger.WriteSyncErrorLog(string.Format("接口异常{0}",GetSyncType), e);
                #endregion

                // Transport failures are logged with the sync type and rethrown as a plain
                // Exception that keeps only the original message.
                throw new Exception("接口异常," + e.Message);
            }
            if (Result != null && Result.IsError)
            {

                #region Loger
                Loger.WriteSyncErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", GetSyncType, Result.ErrorCode, Result.ErrorMessage, Result.RequestId));
                #endregion

                // Code 15 marks the current user as lost and replaces the server message with a
                // token-invalid notice; other codes pass the server message through.
                if (Result.ErrorCode == 15)
                {
					 CurrentAuthHelper.CurrentUser.IsLost=true;
                }
                throw new Exception(string.Format("接口处理异常：原因:{0}", 
                    Result.ErrorCode == 15? "Token无效,此账号已在其他地方登录或出现异常请重新登录。" 
                    : Result.ErrorMessage
                    ));
            }
            return Result;
        }
        //获取处理类型 
        public abstract SyncType GetSyncType { get; }
        /// <summary>
        /// 执行下数据回调方法
        /// </summary>
        /// <param name="result"></param>
        public abstract bool SaveData(T result, bool isFullSync);

        public string Msg { get; set; }

        public int ErrorCode { get; set; }

        public abstract WelreraResult<T> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity);
        
    }
}
