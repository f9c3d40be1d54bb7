/*
 * An entity that Dapper.Contrib maps to the BF_AtypeF2fPay table; it binds a payment method to a
 * face-to-face payment merchant.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    /// <summary>
    /// 支付方式绑定的当面付（支付宝、微信）商户
    /// </summary>
    [Table("BF_AtypeF2fPay")]
    public class AtypeF2fPayEntity
    {
        /// <summary>
        /// ExplicitKey makes Dapper.Contrib insert the ID set by the caller rather than have the
        /// database generate it.
        /// </summary>
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        /// <summary>
        /// 支付方式编号
        /// </summary>
        public string AtypeId { get; set; }
        /// <summary>
        /// alipay为支付宝，其余为微信
        /// </summary>
        public string TenantName { get; set; }
        public string TenantValue { get; set; }
        public bool IsUnionPay { get; set; }
    }
}
