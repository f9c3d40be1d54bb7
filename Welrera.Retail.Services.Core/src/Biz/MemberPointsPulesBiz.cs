/*
 * Sends a parameterless GetMemberPointsPulesRequest, passes the raw result to the callback and
 * then returns it. SaveData stores nothing and always returns true.
 */
using System;
using CentralApiSdk;
using CentralApiSdk.Response;
using CentralApiSdk.Request;
using Welrera.Retail.Services.Core.Entity;

namespace Welrera.Retail.Services.Core.Biz
{
    public class MemberPointsPulesBiz : CommonEntitySyncBiz<GetMemberPointsPulesResponse>
    {
        public Action<WelreraResult<GetMemberPointsPulesResponse>> CallBack { set; get; }

        public MemberPointsPulesBiz(string companyId, string userToken, Action<WelreraResult<GetMemberPointsPulesResponse>> callback)
            : base(companyId, userToken)
        {
            CallBack = callback;
        }
        public override WelreraResult<GetMemberPointsPulesResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            GetMemberPointsPulesRequest request = new GetMemberPointsPulesRequest();
            WelreraResult<GetMemberPointsPulesResponse> result = ClientExcute(request, userToken);
            // Invoke is called without a null check, so a callback must be supplied to the
            // constructor; it receives error results as well as successful ones.
            CallBack.Invoke(result);
            return result;
        }

        public override bool SaveData(GetMemberPointsPulesResponse result, bool isFullSync)
        {
            return true;
        }

        public override SyncType GetSyncType
        {
            get { return SyncType.MemberPointsPules; }
        }
    }
}
