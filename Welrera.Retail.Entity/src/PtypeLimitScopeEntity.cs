/*
 * Row type for BF_ptypelimitscope, pairing a PtypeId with an EtypeId within a company under a
 * caller-assigned key.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_ptypelimitscope")]
    public class PtypeLimitScopeEntity
    {
        [ExplicitKey]
        public string ID { get; set; }
        public string CompanyID { get; set; }
        public string PtypeId { get; set; }
        public string EtypeId { get; set; }
    }
}
