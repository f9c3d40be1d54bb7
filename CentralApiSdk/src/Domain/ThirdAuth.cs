using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Third-party authorisation held for a payment type. expires_in and refresh_expires_in are
    /// integer durations, not timestamps.
    /// </summary>
    public class ThirdAuth : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public ulong id { get; set; }

        /// <summary>
        /// 第三方授权token
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// 授权过期时间
        /// </summary>
        public int expires_in { get; set; }

        /// <summary>
        /// 授权续期token
        /// </summary>
        public string refresh_token { get; set; }

        /// <summary>
        /// 续期过期时间
        /// </summary>
        public int refresh_expires_in { get; set; }

        /// <summary>
        /// 续期开始时间
        /// </summary>
        public DateTime beginTime { get; set; }

        /// <summary>
        /// 第三方 OpenId
        /// </summary>
        public string openId { get; set; }

        /// <summary>
        /// 三方授权所属账户
        /// </summary>
        public ulong etypeId { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }

        /// <summary>
        /// 三方授权类型
        /// </summary>
        public string appType { get; set; }

        /// <summary>
        /// 支付类型Id
        /// </summary>
        public ulong aTypeid { get; set; }

        /// <summary>
        /// 是否过期
        /// </summary>
        public bool isExpires { get; set; }
    }
}
