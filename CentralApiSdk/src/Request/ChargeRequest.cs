/*
 * Packs an expiry date, PosCount, CentralProfileId and AccountType into the parameter set for
 * central.erpcentral.charge, typed to ChargeResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using System;

namespace CentralApiSdk.Request
{
    public class ChargeRequest : BaseWelreraRequest<ChargeResponse>
    {
        public DateTime ExpireDate { get; set; }

        public int PosCount { get; set; }

        public ulong CentralProfileId { get; set; }

        /// <summary>
        /// The enum value is passed to Add directly. How it is turned into text is up to
        /// WelreraDictionary.
        /// </summary>
        public AccountTypeEnum AccountType { get; set; }

        public override void Validate()
        {

        }

        public override System.Collections.Generic.IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            // Each value reaches Add with its own type (DateTime, int, ulong, enum), and its text
            // form is decided there, not in this class.
            textParams.Add("expiredate", this.ExpireDate);
            textParams.Add("poscount", this.PosCount);
            textParams.Add("centralprofileid", this.CentralProfileId);
            textParams.Add("accounttype", this.AccountType);

            // otherParams is inherited from the base request; when it is set, its entries are
            // added after the four fixed keys.
            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.charge";
        }
    }
}
