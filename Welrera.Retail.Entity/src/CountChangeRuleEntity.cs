/*
 * Row type for BF_CountChangeRule, keyed by a caller-assigned string ID, that stores a company's
 * rule type, hold count and modification time.
 */
using Dapper.Contrib.Extensions;
using System;

namespace Welrera.Retail.Entity
{
    [Table("BF_CountChangeRule")]
    public class CountChangeRuleEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set;}
        /// <summary>
        /// 客户服务端不进行单据核扣，由POS机在单据创建完毕后，根据创建的单据明细与此表规则明细进行核对，然后调用订单核扣、作废与核扣发放接口；
        /// 0 高值电子券 1 低值优惠券  2 提货券 3 代金券
        /// </summary>
        public int RuleType { get; set; }
        public int HoldNum { get; set; }
        public DateTime ModifiedTime { get; set; }
    }
}
