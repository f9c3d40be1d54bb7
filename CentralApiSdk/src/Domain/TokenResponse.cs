using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    ///     请求令牌的结果实体
    /// </summary>
    public class TokenResponse : WelreraObject
    {
        /// <summary>
        /// Derives from WelreraObject, not WelreraResponse, so it cannot be the T of
        /// WelreraResult.
        /// </summary>
        public ulong EmployeeId { get; set; }

        public ulong ProfileId { get; set; }

        public string SignKey { get; set; }

      
    }
}
