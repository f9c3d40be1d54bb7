/*
 * Sends the caller-assigned RollBackReceiptRequest through the sync base class and returns the
 * client result directly. SaveData always throws, so the response is available only from
 * QueryNeedSyncData's return value.
 */
using System;
using CentralApiSdk;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class RollBackReceiptBiz : CommonEntitySyncBiz<RollBackReceiptResponse>
    {
        /// <summary>
        /// Must be assigned before QueryNeedSyncData runs; it is sent as is.
        /// </summary>
        public RollBackReceiptRequest request { set; get; }

        public Action<WelreraResult<RollBackReceiptResponse>> CallBack { set; get; }
        public RollBackReceiptBiz(string companyId, string userToken, Action<WelreraResult<RollBackReceiptResponse>> callback)
            : base(companyId, userToken)
        {
            CallBack = callback;
        }
        public override WelreraResult<RollBackReceiptResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            WelreraResult<RollBackReceiptResponse> result = ClientExcute(this.request, userToken);
            return result;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.MemberPointsPules; }
        }

        /// <summary>
        /// Calling this always throws NotSupportedException; nothing is stored for this type.
        /// </summary>
        public override bool SaveData(RollBackReceiptResponse result, bool isFullSync)
        {
            throw new NotSupportedException();
        }
    }
}
