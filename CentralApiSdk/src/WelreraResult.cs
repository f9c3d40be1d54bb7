/*
 * Envelope for one API reply, either deserialized from the server's JSON or built locally for
 * errors.
 */
using System;

namespace CentralApiSdk
{
    /// <summary>
    /// 返回结果的实体
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class WelreraResult<T> where T : WelreraResponse
    {
        public ulong RequestId { get; set; }

        public bool IsError { get; set; }

        public string ErrorMessage { get; set; }

        public int ErrorCode { get; set; }

        public string Body { get; set; }

        public string TargetUrl { get; set; }

        /// <summary>
        /// Stays null on locally built error results.
        /// </summary>
        public T Response { get; set; }
    }
}
