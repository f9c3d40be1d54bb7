/*
 * Per-product points figures, UsedTotal and IntegralTotal, tied to a rule through IntegralRuleId
 * and scoped by ProfileId.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class PointsPtypeRuleEntity : WelreraObject
    {        
        public ulong RuleId { get; set; }
        public ulong IntegralRuleId { get; set; }
        public ulong PTypeId { get; set; }
        public Decimal UsedTotal { get; set; }
        public Decimal IntegralTotal { get; set; }
        public  UInt64 ProfileId  { get; set; }
    }
}
