/*
 * Talks to the central CRM API about client versions. CheckVersion and CheckVersionResponse build
 * a client from the CRM API entry in AuthParameters.ProductList and query the version for the CRM
 * client type, returning 0 or null when the call fails. InsertClientVersion sends version
 * statistics through the default client with the current user's token. API errors and exceptions
 * from the calls are logged and not rethrown.
 */
using System;

using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;
using System.Linq;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common;
using Welrera.Retail.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class VersionBiz
    {
        public int CheckVersion()
        {

            // First() throws when no CRM API product is configured; it runs outside the try block,
            // so that exception reaches the caller.
            ProductEntity productCrmApi = AuthParameters.ProductList.Where(x => x.ID == (int)ApiProductCategoryEnum.WelreraCrmApi).First();
            IWelreraClient client = ClientUtils.CreateClient(productCrmApi.KeyValue, string.Empty, productCrmApi.SignConfigValue, productCrmApi.ApiAddress);
            ClientVersionRequest takeNotesVersionRequest = new ClientVersionRequest();
            takeNotesVersionRequest.ClientType = ((int)ClientTypeEnum.CrmClient).ToString();

            try
            {
                WelreraResult<ClientVersionResponse> response = client.Execute(
                    takeNotesVersionRequest
                );

                // An error response is logged with its code, message and request ID, then falls
                // through to return 0.
                if (response != null && response.IsError)
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "获取客户端版本", response.ErrorCode, response.ErrorMessage, response.RequestId));

                if (response != null && !response.IsError && response.Response != null)
                {
                    return response.Response.VersionNumber;
                }

                   
            }
            catch (Exception e)
            {
                Loger.WriteErrorLog("客户端版本,接口异常", e);
            }
          // 0 means no version could be read, whether from an error response, an empty response or
          // a caught exception.
          return 0;
        }

        public ClientVersionResponse CheckVersionResponse(string versionNumber)
        {

            ProductEntity productCrmApi = AuthParameters.ProductList.Where(x => x.ID == (int)ApiProductCategoryEnum.WelreraCrmApi).First();
            IWelreraClient client = ClientUtils.CreateClient(productCrmApi.KeyValue, string.Empty, productCrmApi.SignConfigValue, productCrmApi.ApiAddress);
            ClientVersionRequest takeNotesVersionRequest = new ClientVersionRequest();
            takeNotesVersionRequest.ClientType = ((int)ClientTypeEnum.CrmClient).ToString();
            // A null version is sent as 0; a non-numeric string makes Convert.ToInt32 throw before
            // the try block.
            takeNotesVersionRequest.ClientVersion =Convert.ToInt32(versionNumber??"0");
            try
            {
                WelreraResult<ClientVersionResponse> response = client.Execute(
                    takeNotesVersionRequest
                );

                if (response != null && response.IsError)
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "获取客户端版本", response.ErrorCode, response.ErrorMessage, response.RequestId));

                if (response != null && !response.IsError && response.Response != null)
                {
                    return response.Response;
                }


            }
            catch (Exception e)
            {
                Loger.WriteErrorLog("客户端版本,接口异常", e);
            }
            // Null signals that no usable response was received.
            return null;
        }
        public void InsertClientVersion(TakeNotesVersionRequest request)
        {
            IWelreraClient client= ClientUtils.CreateClient();
            /*版本统计数据上传*/

            try
            {
                // The token is read inside the try block, so a failure there is logged as well.
                WelreraResult<TakeNotesVersionResponse> response = client.Execute(request,
                    CurrentAuthHelper.CurrentUser.AuthToken
                );

                if (response != null && response.IsError)
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "记录客户端版本失败", response.ErrorCode, response.ErrorMessage, response.RequestId));

                if (response != null && !response.IsError && response.Response != null)
                {
                    // A call without an error can still report that the record was not stored;
                    // that case is only logged.
                    if (!response.Response.Successed)
                        Loger.WriteErrorLog("记录客户端版本失败");
                }
            }
            catch (Exception e)
            {
                Loger.WriteErrorLog("记录客户端版本,接口异常", e);
            }
        }
    }
}
