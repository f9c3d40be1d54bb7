/*
 * Builds a paging-only parameter map for the limit scope query. PageNo and PageSize are its only
 * fixed entries.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPTypeLimitScopeRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPTypeLimitScopeResponse>
    {
        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // Both paging values default to 0 when the caller does not set them, and nothing here
            // replaces 0 with a first page or a default size.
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
            return "central.ptype.getptypelimitscopegetptypelimitscope";
        }
    }
}
