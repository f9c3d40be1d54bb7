/*
 * Collects a PromissionType, a UserId and paging values for central.promission.getpromissiondata.
 * UserId is a string here, while sibling requests carry numeric loginUserId values.
 */
namespace CentralApiSdk.Request
{
    using System.Collections.Generic;

    public class GetPromissionDataRequest: BaseWelreraRequest<CentralApiSdk.Response.GetPromissionDataResponse>
    {
        public int PromissionType { get; set; }

        public string UserId { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {
        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary dictionary = new WelreraDictionary();
            // PromissionType is an int that defaults to 0, so an unset value still goes out as
            // promissiontype 0 rather than being left out.
            dictionary.Add("promissiontype", this.PromissionType);
            // A null UserId is passed to Add unchanged. Whether it is kept or skipped depends on
            // WelreraDictionary.
            dictionary.Add("userid", this.UserId);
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
            return "central.promission.getpromissiondata";
        }
    }
}
