/*
 * Uploads PointsRule entries for a central profile through central.erpcentral.putpointsrule and
 * reads the reply as ApiListResponse.
 */
using CentralApiSdk.Domain;
using CentralApiSdk.Response;
using CentralApiSdk.Util;
using System.Collections.Generic;

namespace CentralApiSdk.Request
{
    public class PutPointsRuleRequest : BaseWelreraRequest<ApiListResponse>
    {
        public IList<PointsRule> PointsRuleList { get; set; }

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
            // The rule list is turned into a single JSON value under pointsrulelist.
            // centralprofileid follows as its own key, and then any extras from the base class.
            textParams.Add("pointsrulelist", PointsRuleList.ToJson<IList<PointsRule>>());
            textParams.Add("centralprofileid", this.CentralProfileId);

            if (otherParams != null)
            {
                textParams.AddAll(otherParams);
            }
            return textParams;
        }

        public override string GetApiName()
        {
            return "central.erpcentral.putpointsrule";
        }
    }
}
