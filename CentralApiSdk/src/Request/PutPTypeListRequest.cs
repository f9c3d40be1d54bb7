/*
 * Sends PTypeList together with CentralProfileId to central.erpcentral.putptypelist, with
 * PutPTypeListResponse as the result type.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class PutPTypeListRequest : BaseWelreraRequest<PutPTypeListResponse>
    {
        public IList<PType> PTypeList { get; set; }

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
            // All PType records collapse into one JSON string under ptypelist; only
            // centralprofileid and any otherParams entries stay as separate keys.
            textParams.Add("ptypelist", PTypeList.ToJson<IList<PType>>());
            textParams.Add("centralprofileid", this.CentralProfileId);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.putptypelist";
        }
    }
}
