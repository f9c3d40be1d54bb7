/*
 * Looks up a payment order's trade status through the central API when the server is reachable,
 * and returns null when it is not. Excute picks the online or offline path on each call. The
 * online path sends the account type id and the out trade number with the current user's token,
 * then copies selected response fields into an OrderQueryResultEntity.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using SysConfig = Welrera.Retail.Entity.SysConfigEntity;


namespace Welrera.Retail.Services.Core.Biz
{
    public class SearchF2fPay : IOnlineOffline<OrderQueryResultEntity, OrderQueryEntity>
    {        
        public OrderQueryResultEntity Excute(OrderQueryEntity request)
        {
            if (ClientUtils.ServerConnected())
            {
                return OnlineExcute(request);
            }
            else
            {
                return OfflineExcute(request);
            }
        }

        public OrderQueryResultEntity OnlineExcute(OrderQueryEntity request)
        {
            var model = new SearchAliAndWechatPayRequest();
            model.AtypeId = request.AtypeId;           
            model.OutTradeNo = request.OutTradeNo;
            IWelreraClient client = ClientUtils.CreateClient();
            SearchAliAndWechatPayResponse response = new SearchAliAndWechatPayResponse();
            try
            {
                WelreraResult<SearchAliAndWechatPayResponse> result = client.Execute(model, CurrentAuthHelper.CurrentUser.AuthToken);
                // An API-level error is only logged; the response, which may carry its own error
                // fields, is still mapped below.
                if (result.IsError)
                {
                    Common.Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "AliAndWechatPay", result.ErrorCode, result.ErrorMessage, result.RequestId));
                }
                response = result.Response;
            }
            catch (Exception ex)
            {
                Common.Loger.WriteErrorLog("支付异常", ex);
                // An exception and a null response both produce null, so callers cannot tell a
                // failed call from an empty result.
                return null;
            }
            if (response == null)
                return null;
            var entity = new OrderQueryResultEntity();
            entity.ApiType = response.ApiType;
            entity.IsError = response.IsError;
            entity.ErrorMsg = response.ErrorMsg;
            entity.ErrorCode = response.ErrorCode;
            entity.Path = response.Path;
            entity.TradeStatus = response.TradeStatus;
            return entity;
        }

        public OrderQueryResultEntity OfflineExcute(OrderQueryEntity request)
        {
            // The offline path does no lookup and always yields null.
            return null;
        }
    }
}
