/*
 * Fetches a transfer bill entity from the central API for a GetTransBillDetailRequest. The
 * two-argument Excute checks server connectivity first and falls back to OfflineExcute only when
 * allowed, but that path returns null, so callers get null whenever the server is unreachable.
 * OnlineExcute creates a client for each call, sends the request with the current user's auth
 * token, logs API errors, and returns null on an exception or when the response carries no bill.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    /// <summary>
    /// 根据出/入库单ID获取出/入库单信息
    /// </summary>
    public class GetTransBillDetailQuery : IOnlineOffline<TransBillEntity, GetTransBillDetailRequest>
    {
        /// <summary>
        /// 执行逻辑
        /// </summary>
        public TransBillEntity Excute(GetTransBillDetailRequest request, bool allowOffLine)
        {
            // Connectivity is checked on each call, so one query instance can go online or offline
            // between calls.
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
                // Server unreachable and offline not allowed gives null, the same value a failed
                // online query returns.
                return null;
            }
        }

        public TransBillEntity Excute(GetTransBillDetailRequest request)
        {
            return OnlineExcute(request);
        }

        /// <summary>
        /// 在线查询
        /// </summary>
        public TransBillEntity OnlineExcute(GetTransBillDetailRequest request)
        {
            IWelreraClient Client = ClientUtils.CreateClient();

            GetTransBillDetailResponse QueryResponse = new GetTransBillDetailResponse();

            try
            {
                var result = Client.Execute<GetTransBillDetailResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);

                // An API error is only logged; the code still reads result.Response below and uses
                // whatever response came back.
                if (result.IsError)
                {
                    Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", "GetTransBillDetail", result.ErrorCode, result.ErrorMessage, result.RequestId));
                }

                QueryResponse = result.Response;
            }
            catch (System.Exception ex)
            {
                Loger.WriteErrorLog("获取计划出入库单明细异常", ex);
                // Exceptions are swallowed here, so callers cannot tell a transport failure from a
                // missing bill.
                return null;
            }


            // Null covers both an absent response and a response that has no TransBill.
            if (QueryResponse == null || QueryResponse.TransBill == null)
            {
                return null;
            }

            return QueryResponse.TransBill;
        }

        public TransBillEntity OfflineExcute(GetTransBillDetailRequest request)
        {
            return null;
        }

    }
}
