/*
 * Pushes a list of AType records with the CentralProfileId to central.erpcentral.putatypelist.
 * ATypeList is serialized to JSON as one parameter, and the reply is read as ApiListResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class PutATypeListRequest : BaseWelreraRequest<ApiListResponse>
    {

        public IList<AType> ATypeList { get; set; }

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
            // The whole list is a single value. Keys added after it, including the otherParams
            // entries, sit beside it at the top level.
            textParams.Add("atypelist", ATypeList.ToJson<IList<AType>>());
            textParams.Add("centralprofileid", this.CentralProfileId);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.putatypelist";
        }
    }
}
