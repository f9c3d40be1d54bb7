/*
 * Sends a caller-supplied GetVipMemberNumbersRequest through the sync base class and keeps the
 * answer in the respone property instead of writing it to the database. The request property must
 * be set before QueryNeedSyncData runs, because a null request makes it return null. SaveData only
 * stores the response it receives and always reports success.
 */
using Welrera.Retail.Common.Business;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Entity;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Utils;
using CentralApiSdk;
using CentralApiSdk.Domain;
using CentralApiSdk.Request;
using CentralApiSdk.Response;
using Dapper;

namespace Welrera.Retail.Services.Core.Biz
{
    public class GetTimeRechargePtypeBiz : CommonEntitySyncBiz<GetVipMemberNumbersResponse>
    {
        public GetTimeRechargePtypeBiz(string companyId, string userToken)
            : base(companyId, userToken)
        { }

        public override SyncType GetSyncType
        {
            get { return SyncType.CustomerRecharge; }
        }
        /// <summary>
        /// Holds the response handed to SaveData; QueryNeedSyncData does not set it.
        /// </summary>
        public GetVipMemberNumbersResponse respone { get; set; }
        public GetVipMemberNumbersRequest request { get; set; }
        public override CentralApiSdk.WelreraResult<GetVipMemberNumbersResponse> QueryNeedSyncData(SyncCurrentStatusEntity syncStatusEntity)
        {
            if (request == null)
            {
                return null;
            }
            WelreraResult<GetVipMemberNumbersResponse> result = ClientExcute(request, userToken);
            // A null client result is replaced by an error result with code 404 and a message, so
            // callers get an object rather than null.
            if (result == null)
            {
                result = new WelreraResult<GetVipMemberNumbersResponse>();
                result.IsError = true;
                result.ErrorMessage = "未请求到数据,返回数据为空.";
                result.ErrorCode = 404;
            }
            GetVipMemberNumbersResponse respone = result.Response;
            // A missing Response is flagged as an error, but any error message from the client is
            // left as it is.
            if (respone == null)
            {
                result.IsError = true;
            }
            return result;
        }

        public override bool SaveData(GetVipMemberNumbersResponse result, bool isFullSync)
        {
            this.respone = result;
            return true;
        }
    }
}
