/*
 * Sends the caller-assigned RollBackRechargeRequest, hands the raw result to the callback and
 * returns it. SaveData always throws, so the result reaches callers only through the callback or
 * the return value.
 */
using Welrera.Retail.Services.Core.Entity;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using System;

namespace Welrera.Retail.Services.Core.Biz
{
    public class RollBackRechargeBiz : CommonEntitySyncBiz<RollBackRechargeResponse>
    {
        /// <summary>
        /// Must be assigned before QueryNeedSyncData; it is sent unchanged.
        /// </summary>
        public RollBackRechargeRequest request { set; get; }
        public Action<WelreraResult<RollBackRechargeResponse>> CallBack { set; get; }
        public RollBackRechargeBiz(string companyId, string userToken, Action<WelreraResult<RollBackRechargeResponse>> callback)
            : base(companyId, userToken)
        {
            CallBack = callback;
        }

        public override WelreraResult<RollBackRechargeResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            WelreraResult<RollBackRechargeResponse> result = ClientExcute(this.request, userToken);
            // Invoked without a null check and for error results too, so the constructor needs a
            // non-null callback.
            CallBack.Invoke(result);
            return result;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.MemberPointsPules; }
        }

        /// <summary>
        /// Calling this always throws NotSupportedException.
        /// </summary>
        public override bool SaveData(RollBackRechargeResponse result, bool isFullSync)
        {
            throw new NotSupportedException();
        }
    }
}
