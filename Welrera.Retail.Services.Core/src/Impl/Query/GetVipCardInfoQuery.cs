/*
 * Fetches the count-based cards a member can use from the server. Excute with allowOffLine checks
 * connectivity first: online it goes through OnlineExcute, and offline it returns the offline
 * result, which is always null, or null when offline use is not allowed. Token-related failures
 * come out as an exception with a user-facing message; other failures are logged and give null.
 */
using System;
using System.Linq;
using Welrera.Retail.Services.Core.Interface;
using CentralApiSdk.Request;
using Welrera.Retail.Common;
using CentralApiSdk;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 查询会员支持的次卡信息
    /// </summary>
   public class GetVipCardInfoQuery:IOnlineOffline<GetVipMemberNumbersResponse,GetVipMemberNumbersRequest>
    {
        public GetVipMemberNumbersResponse Excute(GetVipMemberNumbersRequest request, bool allowOffLine)
        {
            var isOnLine=ClientUtils.ServerConnected();
            if (isOnLine)
            {
                return Excute(request);
            }
            else
            {
                if (allowOffLine)
                {
                    return OfflineExcute(request);
                }
                return null;
            }
        }

        public GetVipMemberNumbersResponse Excute(GetVipMemberNumbersRequest request)
        {
            return OnlineExcute(request);
        }

        public CentralApiSdk.Response.GetVipMemberNumbersResponse OnlineExcute(CentralApiSdk.Request.GetVipMemberNumbersRequest request)
        {
            var client = ClientUtils.CreateClient();
            var result = new CentralApiSdk.Response.GetVipMemberNumbersResponse();
            try
            {
                var ret = client.Execute<GetVipMemberNumbersResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);

                if (ret.IsError)
                {
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", new object[] { "GetTransBillDetail", ret.ErrorCode, ret.ErrorMessage, ret.RequestId }));
                    // Errors that mention a token are thrown so the catch below can replace them
                    // with the user-facing message. Other errors fall through and return
                    // ret.Response as it is.
                    if (ret.ErrorMessage.Contains("token")) throw new Exception(ret.ErrorMessage);
                }

                result = ret.Response;
            }
            catch (Exception ex)
            {
                // This check runs before logging, so token failures are rethrown without a log
                // entry here.
                if (ex.Message.Contains("token")) throw new Exception("会员访问失败，请稍后重试");
                Loger.WriteErrorLog("获取会员次卡信息异常", ex);
                return null;
            }
            return result;
        }

        public CentralApiSdk.Response.GetVipMemberNumbersResponse OfflineExcute(CentralApiSdk.Request.GetVipMemberNumbersRequest request)
        {

            return null;
        }
    }
}
