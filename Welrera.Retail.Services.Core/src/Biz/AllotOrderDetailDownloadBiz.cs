/*
 * Downloads the lines of one transfer order. A caller sets request and passes the object to
 * SyncFactory.SyncData. QueryNeedSyncData executes that request with the stored user token and
 * marks any server-side failure on the result wrapper. SaveData collects the returned lines into
 * lstEntities, where the caller reads them afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Welrera.Retail.Common;
using CentralApiSdk.Domain;
using Welrera.Retail.Common.Helper;

namespace Welrera.Retail.Services.Core.Biz
{
    /// <summary>
    /// Fetches the lines of one transfer order in a single, unpaged request.
    /// </summary>
    public class AllotOrderDetailDownloadBiz : CommonEntitySyncBiz<QueryAllotOrderDetailResponse>
    {
        /// <summary>
        /// Null until SaveData succeeds; later successful saves on the same instance append to it,
        /// and a failed one resets it to null.
        /// </summary>
        public List<DlyTransEntity> lstEntities { get; private set; }
        public string ErrorMsg { get; private set; }
        public AllotOrderDetailDownloadBiz(string companyId, string userToken)
            : base(companyId, userToken)
        {

        }

        public QueryAllotOrderDetailRequest request { get; set; }

        public override SyncType GetSyncType
        {
            get { return SyncType.QueryAllotOrderDetail; }
        }

        public override CentralApiSdk.WelreraResult<QueryAllotOrderDetailResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            // Without a request no call is made and null is returned.
            if (request == null)
            {
                return null;
            }

            var result = this.ClientExcute(request, userToken);
            if (result == null)
            {
                return null;
            }
            QueryAllotOrderDetailResponse response = result.Response;
            // IsSuccess false on the payload is copied onto the wrapper as IsError, together with
            // the server message.
            if (response != null && !response.IsSuccess)
            {
                result.IsError = true;
                result.ErrorMessage = response.ErrorMsg;
            }
            return result;
        }

        public override bool SaveData(QueryAllotOrderDetailResponse result, bool isFullSync)
        {
            if (result == null)
            {
                throw new Exception("调拨单--查询调拨单明细出错，接口返回结果为空！");
            }
            // Unlike the order list, a failed response clears any lines already collected and
            // reports false with the server message instead of throwing.
            if (!result.IsSuccess)
            {
                this.Msg = result.ErrorMsg;
                ErrorMsg = Msg;
                lstEntities = null;
                return false;
            }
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
