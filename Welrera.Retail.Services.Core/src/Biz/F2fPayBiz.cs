/*
 * Sends a face-to-face payment for an order to the central API and maps the reply into an
 * OrderPayResultEntity. Excute checks server connectivity and chooses the online or offline path.
 * OnlineExcute copies the order fields into an F2fPayRequest, executes it with the current user's
 * token and copies the reply's status, path and transaction id into the result.
 */
using System;
using Welrera.Retail.Entity.F2fPay;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Biz
{
    public class F2fPayBiz : IOnlineOffline<OrderPayResultEntity, OrderPayEntity>
    {
        #region IOnlineOffline<OrderPayResultEntity, OrderPayEntity> 成员
        public OrderPayResultEntity Excute(OrderPayEntity request)
        {
            bool isOl = ClientUtils.ServerConnected();
            if (isOl)
            {
                return this.OnlineExcute(request);
            }
            else
            {
                return this.OfflineExcute(request);
            }
        }

        public OrderPayResultEntity OnlineExcute(OrderPayEntity request)
        {
            OrderPayResultEntity resp = new OrderPayResultEntity();
            CentralApiSdk.Request.F2fPayRequest apply = new CentralApiSdk.Request.F2fPayRequest();
            apply.AtypeId = request.AtypeId;
            apply.OperatorId = request.OperatorId;//收银员
            apply.AuthCode = request.AuthCode;//授权码
            apply.Title = request.Title;//订单title
            apply.TerminalId = request.TerminalId;//收银机
            apply.StoreId = request.StoreId;//门店
            apply.OutTradeNo = request.OutTradeNo;//订单号
            apply.TotalAmount = request.TotalAmount;//消费总额
            apply.IsUnionPay = request.IsUnionPay;//是否银联
            apply.Body = request.Body;

            CentralApiSdk.IWelreraClient client = ClientUtils.CreateClient();
            CentralApiSdk.Response.F2fPayResponse response = new CentralApiSdk.Response.F2fPayResponse();
            try
            {
                // On an error result the error fields are set and logged, but a non-null Response
                // still overwrites IsError, ErrorMsg and ErrorCode below.
                CentralApiSdk.WelreraResult<CentralApiSdk.Response.F2fPayResponse> ret = client.Execute(apply, CurrentAuthHelper.CurrentUser.AuthToken);
                if (ret.IsError)
                {
                    resp.IsError = true;
                    resp.ErrorMsg = ret.ErrorMessage;
                    resp.ErrorCode = ret.ErrorCode.ToString();
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "AliAndWechatPay", ret.ErrorCode, ret.ErrorMessage, ret.RequestId));
                }
                response = ret.Response;
            }
            catch (Exception ex)
            {
                // A thrown exception becomes an error result with the exception message and no
                // error code.
                Loger.WriteErrorLog("支付异常", ex);
                resp.IsError = true;
                resp.ErrorMsg = ex.Message;
                return resp;
            }
            // A null response returns resp as built so far: it holds the error fields after an
            // error result, otherwise only defaults.
            if (response == null)
            {
                return resp;
            }
            resp.ApiType = response.ApiType;
            resp.IsError = response.IsError;
            resp.ErrorMsg = response.ErrorMsg;
            resp.ErrorCode = response.ErrorCode;
            resp.Path = response.Path;
            resp.TransOrderId = response.TransOrderId;

            return resp;
        }

        public OrderPayResultEntity OfflineExcute(OrderPayEntity request)
        {
            return null;
        }
        #endregion
    }
}
