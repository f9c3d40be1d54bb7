/*
 * Fetches planned stock-in and stock-out transfer bills from the server, online only. It reads
 * pages of 20 and at most five pages, so a call returns no more than 100 bills. Both Excute
 * overloads end in OnlineExcute, and the offline path returns null.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Interface;
using System.Collections.Generic;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk.Response;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Common.Business;

namespace Welrera.Retail.Services.Core.Impl.Query
{
    public class GetTransBillListQuery : IOnlineOffline<IList<TransBillEntity>, GetTransBillRequest>
    {

        /// <summary>
        /// allowOffLine is ignored; the call always goes online.
        /// </summary>
        public IList<TransBillEntity> Excute(GetTransBillRequest request, bool allowOffLine)
        {
            return Excute(request);
        }

        public IList<TransBillEntity> Excute(GetTransBillRequest request)
        {
            return OnlineExcute(request);
        }

        public IList<TransBillEntity> OnlineExcute(GetTransBillRequest request)
        {
            var client = ClientUtils.CreateClient();
            var result = new GetTransBillsResponse();
            var pageSize = 20;
            int pageNo = 0;
            try
            {
                // Example: with TotalResults 45, pages 1, 2 and 3 are requested, and the loop
                // stops because 3 × 20 = 60 is no longer below 45.
                do
                {
                    pageNo++;
                    // The caller's request object is changed in place with the paging values.
                    request.PageSize = pageSize;
                    request.PageNo = pageNo;
                    var ret = client.Execute<GetTransBillsResponse>(request, CurrentAuthHelper.CurrentUser.AuthToken);

                    // An error is only logged. The loop still reads ret.Response, and any
                    // exception ends in the catch below.
                    if (ret.IsError)
                    {
                        Loger.WriteErrorLog(string.Format("接口处理异常：Type:{0},Code:{1},原因:{2},requestLogID:{3}", new object[] { "GetTransBillDetail", ret.ErrorCode, ret.ErrorMessage, ret.RequestId }));
                    }
                    result.TotalResults = ret.Response.TotalResults;
                    if (result.TransBills == null)
                    {
                        result.TransBills = new List<TransBillEntity>();
                    }
                    foreach (var item in ret.Response.TransBills)
                    {
                        result.TransBills.Add(item);
                    }
                } while (pageNo * pageSize < result.TotalResults && pageNo < 5);//每次最多只取100条
            }
            catch (System.Exception ex)
            {
                // Bills from pages already fetched are discarded and null is returned.
                Loger.WriteErrorLog("获取计划出入库单明细异常", ex);
                return null;
            }
            if (result == null || result.TransBills == null)
            {
                return null;
            }
            return result.TransBills;
            
        }

        public IList<TransBillEntity> OfflineExcute(GetTransBillRequest request)
        {

            return null;
        }
    }
}
