/*
 * Holds a Permissions string for an ETypeId within a ProfileId, with its own Id.
 */
namespace CentralApiSdk.Domain
{
    public class LoginUserPermissions : WelreraObject
    {
        public ulong Id { get; set; }
        public ulong ETypeId { get; set; }
        public string Permissions { get; set; }
        public ulong ProfileId { get; set; }
    }
}
