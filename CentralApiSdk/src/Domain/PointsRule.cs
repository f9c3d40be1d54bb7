/*
 * Points rule data with no logic. PointsRule holds a member's common used and integral totals,
 * deductions and a Valid flag. Its list of PointsPtypeRule items gives per-product UsedTotal and
 * IntegralTotal figures keyed by PTypeId.
 */
using System;
using System.Collections.Generic;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 零售会员积分
    /// </summary>
    public class PointsRule : WelreraObject
    {
        public UInt64 Id { get; set; }
        public ulong VipMemberId { set; get; }
        public Decimal CommonUsedTotal { get; set; }
        public Decimal CommonIntegralTotal { get; set; }
        public Decimal UsedIntegralTotal { get; set; }
        public Decimal DeductionTotal { get; set; }
        public string Comment { get; set; }
        public bool Valid { get; set; }
        public System.DateTime ModifiedTime { get; set; }
        /// <summary>
        /// The list has no initializer and starts null. Unlike PointsRuleEntity, this class carries
        /// no ProfileId or CardTypeId.
        /// </summary>
        public IList<PointsPtypeRule> PointsPtypeRules { set; get; }
    }

    /// <summary>
    /// 会员适用商品积分规则
    /// </summary>
    public class PointsPtypeRule : WelreraObject
    {
        public UInt64 Id { get; set; }
        public ulong IntegralRuleId { set; get; }
        public ulong PTypeId { set; get; }
        public Decimal UsedTotal { get; set; }
        public Decimal IntegralTotal { get; set; }
    }
}
