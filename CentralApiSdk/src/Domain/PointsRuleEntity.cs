/*
 * Carries the same points figures as PointsRule, plus ProfileId and CardTypeId. Its child rules
 * are typed as PointsPtypeRuleEntity.
 */
using System;

namespace CentralApiSdk.Domain
{
    public class PointsRuleEntity : WelreraObject
    {
        public UInt64 Id { get; set; }
        public ulong VipMemberId { set; get; }
        public Decimal CommonUsedTotal { get; set; }
        public Decimal CommonIntegralTotal { get; set; }
        public Decimal UsedIntegralTotal { get; set; }
        public Decimal DeductionTotal { get; set; }
        public string Comment { get; set; }
        public bool Valid { get; set; }
        public UInt64 ProfileId { get; set; }
        public UInt64 CardTypeId { get; set; }
        public DateTime ModifiedTime { get; set; }
        /// <summary>
        /// No initializer creates this list, so it starts null until assigned.
        /// </summary>
        public System.Collections.Generic.IList<PointsPtypeRuleEntity> PointsPtypeRuleEntities{get;set;} 
    }
}
