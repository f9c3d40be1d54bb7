/*
 * Links an Etypeid to a Ptypeid within a Profileid, with its own Id.
 */
namespace CentralApiSdk.Domain
{
    public class PtypeLimitScope : WelreraObject
    {
        public ulong Id { get; set; }
        public ulong Etypeid { get; set; }
        public ulong Ptypeid { get; set; }
        public ulong Profileid { get; set; }
    }
}
