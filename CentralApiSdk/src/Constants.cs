namespace CentralApiSdk
{
    using System.Text;

    /// <summary>
    /// 常量
    /// </summary>
    public class Constants
    {
        /// <summary>
        /// Content encoding header value.
        /// </summary>
        public const string CONTENT_ENCODING_GZIP = "gzip";

        /// <summary>
        /// utf8.
        /// </summary>
        public const string CHARSET_UTF8 = "utf-8";

        #region

        ///系统级参数方法名称
        public const string METHOD = "method";

        ///系统级参数app_key
        public const string APP_KEY = "appkey";

        ///系统级参数timestamp
        public const string TIMESTAMP = "timestamp";

        ///系统级参数token
        public const string TOKEN = "token";

        ///系统级参数签名
        public const string SIGN = "sign";

        ///系统级参数签名方法MD5
        public const string SIGN_METHOD_MD5 = "md5";

        /// <summary>
        /// 支持gzip压缩
        /// </summary>
        #endregion
        public const string ACCEPT_ENCODING = "Accept-Encoding";

        /// <summary>
        /// 日期时间格式化字符串
        /// </summary>
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";
    }
}
