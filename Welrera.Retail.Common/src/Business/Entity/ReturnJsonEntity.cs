namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 从授权服务返回的时候所用到的实体
    /// </summary>
    public class ReturnJsonEntity
    {
        /// <summary>
        /// 请求是否成功
        /// </summary>
        public bool IsError
        {
            get;
            set;
        }
        /// <summary>
        /// 返回的请求ID
        /// </summary>
        public ulong RequestId
        {
            get;
            set;
        }
        /// <summary>
        /// 错误码
        /// </summary>
        public int ErrorCode
        {
            get;
            set;
        }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage
        {
            get;
            set;
        }

        /// <summary>
        /// Json序列化后
        /// </summary>
        public AuthResponse Response
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 授权码
    /// </summary>
    public class AuthResponse
    {
        /// <summary>
        /// 返回的授权码
        /// </summary>
        public string AuthCode
        {
            get;
            set;
        }
        /// <summary>
        /// 是否返回消息
        /// </summary>
        public bool IsMessage
        {
            get;
            set;
        }
    }

    /// <summary>
    /// WEB API  返回的实体
    /// </summary>
    public class AuthToken 
    {
        public bool IsError { get; set; }

        public AuthTokenResponseStr Response { get; set; }

        /// <summary>
        /// Lower-case name, unlike the other shapes; it must match the reply's JSON field.
        /// </summary>
        public string errormessage {get;set;}

        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// 请求返回后
    /// </summary>
    public class AuthTokenResponseStr
    {
        /// <summary>
        /// The reply body is kept as a raw string for later parsing.
        /// </summary>
        public string Response { get; set; }
    }
}
