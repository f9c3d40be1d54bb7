/*
 * Uploads local data to the central service page by page. DoSyncData first compares the server's
 * rebuild flag with the locally stored one and broadcasts an exit message when they differ. Then,
 * under a lock, it asks the subclass for a page count and runs QueryNeedSyncData, SaveData and
 * UpdateData once per page. Subclasses supply those steps and send their requests through
 * ClientExcute, which runs the shared client, may switch the service address when a response names
 * a target URL, and turns server-side errors into exceptions. PageChangeCallback reports progress,
 * and Msg carries the reason when nothing was uploaded.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using System;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// T is the page of local data handed to SaveData, and R is the service response that SaveData
    /// returns and UpdateData consumes.
    /// </summary>
    public abstract class CommEntityUploadBiz<T, R> : IBaseSyncBiz where R : WelreraResponse
    {
        protected string companyId;
        protected string userToken;
        /// <summary>
        /// This is a static field of a generic class, so there is one lock object per closed pair
        /// of T and R, and only uploads of the same type pair are serialized against each other.
        /// </summary>
        private static object obj = new object();
        /// <summary>
        /// Created once per instance in the constructor and used by every ClientExcute call on that
        /// instance.
        /// </summary>
        private IWelreraClient client;

        /// <summary>
        /// 切换页回调操作.
        /// </summary>
        public Action<int, int> PageChangeCallback;

        public CommEntityUploadBiz(string companyId, Action<int, int> callback = null)
        {
            this.client = ClientUtils.CreateClient();
            this.companyId = companyId;

            this.PageChangeCallback = callback;
        }

        /// <summary>
        /// 上传需要的数据.
        /// </summary>
        public virtual bool DoSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            SysConfigBiz configBiz = new SysConfigBiz(companyId, CurrentAuthHelper.CurrentUser.AuthToken);
            string rebuildflag = configBiz.GetRebuildFalg();
            SysConfigEntity entity = configBiz.GetConfigRebuildflag(CurrentAuthHelper.CurrentUser.CompanyID);
            // The exit message goes out when the server flag is non-empty and either no local
            // config row exists or its value differs, e.g. server "2" against local "1"; an empty
            // server flag never triggers it, and the upload below runs either way.
            if (!string.IsNullOrEmpty(rebuildflag) && (entity == null || (entity != null && rebuildflag != entity.ConfigValue)))
            {

                PluginMessage msgEntity = new PluginMessage { Message = "loginoutflag", UniqueMark = "UserExitPlugin" };
                MainMessage messageStartssds = new MainMessage { Sender = msgEntity, Type = MessageType.退出 };
                MessagerManager.SendMessage(messageStartssds);
            }
            lock (obj)
            {
                // currentPage is never passed to the subclass, and QueryNeedSyncData receives the
                // same status entity on every pass, so each call must itself yield the next page;
                // being a do-while, one pass runs even when totalPage is zero.
                int totalPage = this.QueryNeedSyncDataPage(syncStatusEntity);

                int currentPage = 1;

                do
                {
                    // 根据Page查询需要上传的数据.
                    T uploadData = QueryNeedSyncData(syncStatusEntity);

                    // A null page ends the whole upload with false, even when earlier pages were
                    // already saved and updated.
                    if (uploadData == null)
                    {
                        this.Msg = "没有需要上传的数据";
                        return false;
                    }

                    if (this.PageChangeCallback != null)
                    {
                        // The arguments are the 1-based page about to be saved and the page total,
                        // e.g. (2, 5).
                        this.PageChangeCallback(currentPage, totalPage);
                    }

                    // 保存数据
                    R result = SaveData(uploadData);

                    // 更新数据
                    UpdateData(result);


                    currentPage++;
                    // The 300 ms pause happens only in multi-page runs, and also after the last
                    // page.
                    if (totalPage > 1)
                    {
                        System.Threading.Thread.Sleep(300);
                    }
                } while (currentPage <= totalPage);
            }
            return true;
        }

        /// <summary>
        /// 查询下载同步的类型.
        /// </summary>
        public abstract SyncType GetSyncType { get; }

        /// <summary>
        /// 返回执行消息
        /// </summary>
        public String Msg { get; set; }

        /// <summary>
        /// 获取得到需要上传数据的页数.
        /// </summary>
        /// <returns></returns>
        public abstract int QueryNeedSyncDataPage(SyncCurrentStatusEntity syncStatusEntity);

        /// <summary>
        /// 根据页数取得需要上传的数据.
        /// </summary>
        /// <returns></returns>
        public abstract T QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity);

        /// <summary>
        /// 保存上传的数据.
        /// </summary>
        /// <param name="uploadData"></param>
        public abstract R SaveData(T uploadData);

        /// <summary>
        /// 更新数据库的最后同步时间.
        /// </summary>
        /// <param name="result"></param>
        public abstract void UpdateData(R result);

        /// <summary>
        /// 取得身份验证数据.
        /// </summary>
        /// <returns></returns>
        protected string GetAuthData(string eTypeID)
        {
            return SyncAuthHelper.GetCurrentEmployeeAuthData(eTypeID);
        }

        /// <summary>
        /// 执行客户端请求
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        protected WelreraResult<R> ClientExcute(IWelreraRequest<R> request, string token)
        {
            WelreraResult<R> result;
            try
            {
                result = client.Execute<R>(request, token);
                // targetConfirm lives on ClientUtils and is only incremented here, so at most
                // three target URLs are probed in all; the address is replaced only when the
                // target passes the connection check.
                if (!string.IsNullOrEmpty(result.TargetUrl) && ClientUtils.targetConfirm < 3)
                {
                    ClientUtils.targetConfirm += 1;
                    var isSuccess = ClientUtils.ImmediatelyServerConnected(result.TargetUrl, 5);
                    if (isSuccess)
                    {
                        AuthParameters.WebAddress = result.TargetUrl;
                    }
                }
            }
            catch (Exception ex)
            {
                // Transport failures are logged under the response type name and rethrown to the
                // caller.
                Loger.WriteSyncErrorLog(string.Format("接口异常{0}", typeof(R).ToString()), ex);
                throw ex;
            }

            // A server-side error turns into an exception; only error code 15 marks the current user as lost.
            // Error code 15 is reported as an invalid token, meaning the account is signed in
            // elsewhere.
            if (result != null && result.IsError)
            {
                if (result.ErrorCode == 15)
                {
                    CurrentAuthHelper.CurrentUser.IsLost = true;
                }
                // The log entry includes the request id, which the thrown message leaves out.
                Loger.WriteSyncErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}",
                    this.GetSyncType.ToString(), result.ErrorCode, result.ErrorMessage, result.RequestId));

                throw new Exception(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2}",
                    this.GetSyncType.ToString(), result.ErrorCode, result.ErrorCode == 15 ? "Token无效,此账号已在其他地方登录或出现异常请重新登录。" : result.ErrorMessage));
            }

            return result;
        }



        public int ErrorCode { get; set; }
    }
}
