/*
 * Retrieves WeChat orders for an order code from the central API. The constructor creates the
 * client and captures the current user's auth token once. Later calls on the same instance
 * therefore reuse that token even if the current user changes. GetWxOrderList returns an empty
 * list on an exception or a missing response.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;


namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 获取微信订单信息
    /// </summary>
    public class GetWxOrderListQuery
    {
        /// <summary>
        /// api接口client
        /// </summary>
        private IWelreraClient client = null;

        /// <summary>
        /// 调用API访问token
        /// </summary>
        private string userToken = string.Empty;

        /// <summary>
        /// 构造
        /// </summary>
        public GetWxOrderListQuery()
        {
            // Client and token are fixed here, so create a new instance after the logged-in user
            // or token changes.
            client = ClientUtils.CreateClient();
            userToken = CurrentAuthHelper.CurrentUser.AuthToken;
        }

        /// <summary>
        /// 获取微信订单信息
        /// </summary>
        /// <param name="orderCode"></param>
        /// <returns></returns>
        public List<Wxappdlyorder> GetWxOrderList(string orderCode)
        {
            List<Wxappdlyorder> Result = new List<Wxappdlyorder>();
            try
            {
                GetWxOrderListForPosRequest request = new GetWxOrderListForPosRequest();
                request.OrderCode = orderCode;
                WelreraResult<GetWxOrderListForPosResponse> result = client.Execute(request, userToken);

                // The order list is taken only when Response.Status is false; when it is true, or
                // the result or response is null, the empty list is returned.
                if (result != null && result.Response != null && !result.Response.Status)
                {
                    Result = result.Response.orderlist;
                }
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged, and the caller gets an empty list it
                // cannot tell apart from a query that found no orders.
                Loger.WriteLog("获取微信订单信息异常：[" + ex.Message + "]");
            }

            return Result;
        }
    }
}
