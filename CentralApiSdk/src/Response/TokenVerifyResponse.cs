using CentralApiSdk.Domain;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// token验证响应
    /// </summary>
    public class TokenVerifyResponse : WelreraResponse
    {

        /// <summary>
        /// 响应
        /// </summary>
        public TokenResponse Response { get; set; }

    }
}
