/*
 * Puts a list of TransBill records for a CentralProfileId through
 * central.erpcentral.puttransbills, and reads the reply as ApiListResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class TransBillsRequest : BaseWelreraRequest<ApiListResponse>
    {

        public IList<TransBill> TransBills { get; set; }

        /// <summary>
        /// 总部profile的Id
        /// </summary>
        public ulong CentralProfileId { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();
            // The list is serialized once into transbills, and the profile id and any otherParams
            // entries follow it as plain keys.
            textParams.Add("transbills", TransBills.ToJson<IList<TransBill>>());
            textParams.Add("centralprofileid", this.CentralProfileId);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.puttransbills";
        }
    }
}
