/*
 * Sends accessKey, clientid, messagetype and mssageid to central.erpcentral.dmsmessage, expecting
 * a DmsMessageResponse.
 */
using CentralApiSdk.Response;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class DmsMessageRequest : BaseWelreraRequest<DmsMessageResponse>
    {
        /// <summary>
        /// The property names here are lowercase, but the keys in GetParameters are separate
        /// literals, so renaming a property does not change its key.
        /// </summary>
        public string accessKey { get; set; }
        public ulong clientid { get; set; }

        public int messagetype { get; set; }

        public ulong mssageid { get; set; }

        public override void Validate()
        {

        }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary textParams = new WelreraDictionary();

            textParams.Add("accesskey", this.accessKey);
            textParams.Add("clientid", this.clientid);
            textParams.Add("messagetype", this.messagetype);
            // The key is spelled to match the property, mssageid; changing the literal changes the
            // parameter name the call carries.
            textParams.Add("mssageid", this.mssageid);


            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.dmsmessage";
        }
    }
}
