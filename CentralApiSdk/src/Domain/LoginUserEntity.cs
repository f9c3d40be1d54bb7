/*
 * Carries a single id, with no other state or logic.
 */
namespace CentralApiSdk.Domain
{
    public class LoginUserEntity : WelreraObject
    {
        /// <summary>
        /// 租户Id
        /// </summary>
        public ulong id { get; set; }
    }
}
