/*
 * Sends a batch of PTypePrice entries and the CentralProfileId to central.erpcentral.modifyprice,
 * and reads the reply as a generic ApiListResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// 修改折扣价
    /// </summary>
    public class ModifyPriceRequest : BaseWelreraRequest<ApiListResponse>
    {


        /// <summary>
        /// 需要修改的折扣价
        /// </summary>
        public IList<PTypePrice> PTypePrices { get; set; }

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
            // The list becomes one JSON string under ptypeprices, so a batch of any size takes a
            // single parameter beside centralprofileid.
            textParams.Add("ptypeprices", PTypePrices.ToJson<IList<PTypePrice>>());
            textParams.Add("centralprofileid", this.CentralProfileId);
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.modifyprice";
        }
    }
}
