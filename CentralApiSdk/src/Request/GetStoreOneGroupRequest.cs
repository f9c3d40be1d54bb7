/*
 * Sends a login user id and paging values to central.storefromdms.getstoreonegroup. There is no
 * store id field, so loginUserId is the only selector in the fixed keys.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetStoreOneGroupRequest : BaseWelreraRequest<CentralApiSdk.Response.GetStoreOneGroupResponse>
    {
        public ulong loginUserId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // loginUserId is a ulong that defaults to 0, and Validate does not reject 0. Leaving
            // it unset still produces a complete map.
            dictionary.Add("loginuserid", this.loginUserId);
            dictionary.Add("pageno", this.PageNo);
            dictionary.Add("pagesize", this.PageSize);
            if (this.otherParams != null)
            {
                dictionary.AddAll(this.otherParams);
            }
            return dictionary;
        }

        public override string GetApiName()
        {
            return "central.storefromdms.getstoreonegroup";
        }
    }
}
