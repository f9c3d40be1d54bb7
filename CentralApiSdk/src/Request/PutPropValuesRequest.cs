/*
 * Sends a list of PTypePropValue records and the CentralProfileId to
 * central.erpcentral.putpropvalues, and reads the reply as ApiListResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class PutPropValuesRequest : BaseWelreraRequest<ApiListResponse>
    {
        public IList<PTypePropValue> PTypePropValues { get; set; }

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
            // The values are packed into one JSON string keyed ptypepropvalues, and the profile id
            // sits beside it as a plain ulong parameter.
            textParams.Add("ptypepropvalues", PTypePropValues.ToJson<IList<PTypePropValue>>());
            textParams.Add("centralprofileid", this.CentralProfileId);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.putpropvalues";
        }
    }
}
