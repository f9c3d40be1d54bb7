/*
 * Carries one record pairing an atypeid with a tenantValue and tenantName, scoped by profileid,
 * with no logic.
 */
namespace CentralApiSdk.Domain
{
    public class CentralATypeF2FPayEntity : WelreraObject
    {
        public ulong id { get; set; }

        public ulong atypeid { get; set; }

        public string tenantValue { get; set; }

        public string tenantName { get; set; }

        public ulong profileid { get; set; }
    }
}
