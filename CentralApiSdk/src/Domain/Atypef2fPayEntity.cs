/*
 * Plain data record linking a payment type id to a tenant value and name, with a union pay flag.
 */
namespace CentralApiSdk.Domain
{
    public class Atypef2fPayEntity : WelreraObject
    {
        public ulong ID { get; set; }
        public ulong AtypeId { get; set; }
        public string TenantValue { get; set; }
        public string TenantName { get; set; }
        public bool IsUnionPay { get; set; }
    }
}
