/*
 * Requests a page of member card types since a sync time: sync time, page number and page size go
 * under lowercase keys, followed by any otherParams entries.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 获取会员卡卡种
    /// </summary>
    public class GetVipMemberCardTypesRequest : BaseWelreraRequest<GetVipMemberCardTypesResponse>
    {
        public long LastSyncTime { get; set; }
        public int PageNo { get; set; }
        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override IDictionary<string, string> GetParameters()
        {
            var parameters = new WelreraDictionary();
            // These three values are numeric and go through WelreraDictionary's non-string Add
            // overload; unset properties are sent as their default of zero.
            parameters.Add("lastsynctime", LastSyncTime);
            parameters.Add("pageno", PageNo);
            parameters.Add("pagesize", PageSize);
            if (otherParams != null)
            {
                parameters.AddAll(otherParams);
            }
            return parameters;
        }

        public override string GetApiName()
        {
            return "central.vipmember.getvipcardtypes";
        }
    }
}
