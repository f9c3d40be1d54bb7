/*
 * Downloads allot orders page by page through the CentralApiSdk client and collects their entities
 * in memory. The caller must assign the request property before paging starts. Without it,
 * QueryNeedSyncDataByPager returns null, and otherwise it only rewrites the page number and size.
 * SaveData then appends each successful page's entities to lstEntities. GetAllotOrderCount is a
 * separate one-off query that reads only the reported total.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrera.Retail.Services.Core.Biz
{
    public class AllotOrderDownloadBiz : CommonListPagerSyncBiz<QueryAllotOrderResponse>
    {
        public List<CentralApiSdk.Domain.DlyndxEntity> lstEntities { get; private set; }
        public string ErrorMsg { get; private set; }

        public QueryAllotOrderRequest request { get; set; }

        public AllotOrderDownloadBiz(string companyId, string userToken, Action<int, int> callback = null)
            : base(companyId, userToken, callback)
        {
        }

        /// <summary>
        /// Builds its own local request, not the request property, covering the last three months
        /// up to now, audit state 0 and the current user's store. Page size 1 keeps the reply small
        /// because only TotalResults is read. Returns 0 when the call or its response is null.
        /// </summary>
        public int GetAllotOrderCount()
        {
            var request = new QueryAllotOrderRequest();
            request.PageNo = 1;
            request.PageSize = 1;
            request.StartTime = DateTime.Now.AddMonths(-3);
            request.EndTime = DateTime.Now;
            request.AuditState = 0;
            request.StordId = Common.Business.CurrentAuthHelper.CurrentUser.StoreID;

            var result = this.ClientExcute(request, userToken);

            if (result == null || result.Response == null)
            {
                return 0;
            }

            return result.Response.TotalResults;
        }




        protected override int SetTotalRecords(QueryAllotOrderResponse result)
        {
            if (result == null)
            {
                return 0;
            }

            return result.TotalResults;
        }

        protected override int QueryPageSize
        {
            get { return 10; }
        }

        public override CentralApiSdk.WelreraResult<QueryAllotOrderResponse> QueryNeedSyncDataByPager(SyncCurrentStatusEntity syncStatusEntity, int pageIndex, int pageSize)
        {
            if (request == null)
            {
                return null;
            }

            request.PageNo = pageIndex;
            request.PageSize = pageSize;

            var result = this.ClientExcute(request, userToken);
            if (result == null)
            {
                return null;
            }

            QueryAllotOrderResponse response = result.Response;
            // A null response passes through unflagged; only an explicit unsuccessful response has
            // its message copied into the wrapper's error fields.
            if (response != null && !response.IsSuccess)
            {
                result.IsError = true;
                result.ErrorMessage = response.ErrorMsg;

            }
            return result;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.QueryAllotOrder; }
        }

        public override bool SaveData(QueryAllotOrderResponse result, bool isFullSync)
        {
            if (result == null)
            {
                throw new Exception("调拨单--查询调拨单出错，接口返回结果为空！");
            }

            if (!result.IsSuccess)
            {
                throw new Exception("调拨单--查询出错：" + result.ErrorMsg);
            }

            // Entities accumulate across pages: after two pages of 10, lstEntities holds 20.
            // Nothing here clears it, so reusing an instance keeps the earlier results alongside
            // new ones.
            if (lstEntities != null)
            {
                lstEntities.AddRange(result.lstEntities.ToList());
            }
            else 
            lstEntities = result.lstEntities.ToList();

            return true;
        }
    }
}
