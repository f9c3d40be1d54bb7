/*
 * Pages through central.order.getsyscon. PageNo and PageSize are its only fixed parameters, and
 * both are 0 when the caller leaves them unset.
 */
using CentralApiSdk.Response;

namespace CentralApiSdk.Request
{
    public class GetSysConRequest : BaseWelreraRequest<GetSysConResponse>
    {

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // Add receives the raw ints, and no lower or upper bound is enforced in this class.
            textParams.Add("pageno", this.PageNo);
            textParams.Add("pagesize", this.PageSize);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.order.getsyscon";
        }
    }

}
