/*
 * Row type for BF_LoginuserPermissions, storing one permissions string for an EtypeId within a
 * company.
 */
using Dapper.Contrib.Extensions;

namespace Welrera.Retail.Entity
{
    [Table("BF_LoginuserPermissions")]
    public class LoginuserPermissionsEntity
    {
        [ExplicitKey]
        public string Id { get; set; }
        public string CompanyId { get; set; }
        public string EtypeId { get; set; }
        public string Permissions { get; set; }
    }
}
