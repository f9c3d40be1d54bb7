/*
 * Submits an allot order entity for review or final review. The entity is sent as one JSON string
 * under the saveentity key, plus any extra parameters.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.allotorder.confirmallotorder
    /// remark:中央调拨单--审核、终审调拨单
    /// </summary>
    public class ConfirmAllotOrderRequest : BaseWelreraRequest<ConfirmAllotOrderResponse>
    {
        /// <summary>
        /// 单据实体
        /// </summary>
        public DlyndxEntity SaveEntity { get; set; }

        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            // Uses the same key and encoding as the add call, so one entity object can be passed
            // to both.
            parameters.Add("saveentity", SaveEntity.ToJson());
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.allotorder.confirmallotorder";
        }

    }
}
