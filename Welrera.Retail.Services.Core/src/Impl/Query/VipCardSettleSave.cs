/*
 * Requests VipMemberSettleNumbers data from the central API when the server is connected. The
 * offline path returns null, so without a connection the result is null whether or not offline use
 * is allowed. Online errors whose message mentions a token reach the caller as a fixed retry
 * message, and all other failures are logged and return null.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Linq;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 查询会员次卡明细
    /// </summary>
    public class VipCardSettleSave:IOnlineOffline<VipMemberSettleNumbersResponse, VipMemberSettleNumbersRequest>
    {

        public VipMemberSettleNumbersResponse Excute(VipMemberSettleNumbersRequest request, bool allowOffLine)
        {
            if (ClientUtils.ServerConnected())
            {
                return Excute(request);
            }
            else if (allowOffLine)
            {
                return OfflineExcute(request);
            }
            else
            {
                return null;
            }
        }


        public VipMemberSettleNumbersResponse Excute(VipMemberSettleNumbersRequest request)
        {
            return OnlineExcute(request);
        }


        public VipMemberSettleNumbersResponse OnlineExcute(VipMemberSettleNumbersRequest request)
        {
            IWelreraClient client = ClientUtils.CreateClient();
            VipMemberSettleNumbersResponse rtn = new VipMemberSettleNumbersResponse();
            try
            {
                var response = client.Execute(request, CurrentAuthHelper.CurrentUser.AuthToken);
                // An IsError result without a token message still falls through and returns
                // whatever Response holds.
                if (response.IsError)
                {
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "GetTransBillDetail", response.ErrorCode, response.ErrorMessage, response.RequestId));
                    // This throw is caught below, where the token check replaces it with the fixed
                    // retry message.
                    if (response.ErrorMessage.Contains("token"))
                        throw new Exception(response.ErrorMessage);
                }
                rtn = response.Response;
            }
            catch (Exception ex)
            {
                // Only messages containing "token" propagate. Anything else, including a failure
                // caused by a null result from Execute, is logged and returns null.
                if(ex.Message.Contains("token"))
                    throw new Exception("会员访问失败，请稍后重试");
                Loger.WriteErrorLog("获取会员次卡信息异常", ex);
                return null;
            }

            if (rtn == null)
            {
                return null;
            }
            return rtn;
        }


        public VipMemberSettleNumbersResponse OfflineExcute(VipMemberSettleNumbersRequest request)
        {
            return null;
        }

    }
}
