/*
 * Plain record of ulong ids tying an Etypeid, a Roleid and a Profileid to an Xtype and Xtypeid,
 * with no behavior.
 */
namespace CentralApiSdk.Domain
{
    public class ForbidEntity : WelreraObject
    {
        public ulong Id { get; set; }
        public ulong Etypeid { get; set; }
        public int Xtype { get; set; }
        public ulong Xtypeid { get; set; }
        public ulong Profileid { get; set; }
        public ulong Roleid { get; set; }
    }
}
