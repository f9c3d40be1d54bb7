/*
 * Sends a list of ulong VchCode values and an IsCreatedBill flag to
 * central.order.updateretailbilldraf, with PageNo and PageSize for paging.
 */
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class UpdateRetailBillDrafRequest : BaseWelreraRequest<UpdateRetailBillDrafResponse>
    {

        public IList<ulong> VchCodeList { get; set; }

        public bool IsCreatedBill { get; set; }

        public int PageNo { get; set; }

        public int PageSize { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();


            // Even a list of plain numbers is JSON-encoded into one string. Three codes, for
            // example, become a single vchcodelist value, not three keys.
            textParams.Add("vchcodelist", VchCodeList.ToJson<IList<ulong>>());
            // IsCreatedBill is false when it is not set, and it is passed to Add either way.
            textParams.Add("iscreatedbill", this.IsCreatedBill);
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
            return "central.order.updateretailbilldraf";
        }
    }
}
