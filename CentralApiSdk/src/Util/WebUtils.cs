/*
 * Sends form-encoded HTTP POST requests and returns the response body as UTF-8 text. DoPost builds
 * the body with BuildQuery, writes it with a matching Content-Length, applies any extra headers
 * and, when IgnoreSSLCheck is set, a certificate callback that accepts every certificate. It then
 * reads the response and unzips it when the server marks it gzip. Each call resets targetUrl and
 * sets it only when the final response address differs from the requested one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Web;

namespace CentralApiSdk.Util
{
    /// <summary>
    /// 网络工具类：以表单方式POST，返回UTF-8文本
    /// </summary>
    public class WebUtils
    {
        /// <summary>
        /// 忽略SSL证书检查
        /// </summary>
        public bool IgnoreSSLCheck { get; set; }

        /// <summary>
        /// 服务器转向的地址（最近一次请求被重定向时），否则为空
        /// </summary>
        public string targetUrl;

        /// <summary>
        /// 执行HTTP POST请求
        /// </summary>
        public string DoPost(string url, IDictionary<string, string> textParams)
        {
            return this.DoPost(url, textParams, null);
        }

        /// <summary>
        /// 执行带请求头的HTTP POST请求
        /// </summary>
        public string DoPost(string url, IDictionary<string, string> textParams, IDictionary<string, string> headerParams)
        {
            // Cleared first so that a redirect recorded by an earlier call does not linger when
            // this call is not redirected.
            this.targetUrl = string.Empty;
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = "POST";
            req.ContentType = "application/x-www-form-urlencoded;charset=" + Constants.CHARSET_UTF8;
            if (this.IgnoreSSLCheck)
            {
                req.ServerCertificateValidationCallback = (sender, cert, chain, errors) => true;
            }
            if (headerParams != null)
            {
                foreach (var header in headerParams)
                {
                    req.Headers[header.Key] = header.Value;
                }
            }

            byte[] postData = Encoding.UTF8.GetBytes(BuildQuery(textParams));
            // Counts bytes after UTF-8 encoding. Keys are not URL-encoded, so a non-ASCII key adds
            // more bytes than characters.
            req.ContentLength = postData.Length;
            using (Stream reqStream = req.GetRequestStream())
            {
                reqStream.Write(postData, 0, postData.Length);
            }

            using (var rsp = (HttpWebResponse)req.GetResponse())
            {
                // The comparison ignores case, so a redirect that only changes letter case is not
                // recorded.
                if (rsp.ResponseUri != null && !string.Equals(rsp.ResponseUri.ToString(), url, StringComparison.OrdinalIgnoreCase))
                {
                    this.targetUrl = rsp.ResponseUri.ToString();
                }
                Stream stream = rsp.GetResponseStream();
                if (string.Equals(rsp.ContentEncoding, Constants.CONTENT_ENCODING_GZIP, StringComparison.OrdinalIgnoreCase))
                {
                    // Only gzip is unwrapped, and any other content encoding is read as it
                    // arrives.
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// 组装表单参数（空键、空值不发送）
        /// </summary>
        public static string BuildQuery(IDictionary<string, string> parameters)
        {
            var postData = new StringBuilder();
            if (parameters == null)
            {
                // A null dictionary gives an empty body, which is then sent with a Content-Length
                // of zero.
                return string.Empty;
            }
            foreach (var pair in parameters)
            {
                // Pairs with a null or empty key or value are skipped, e.g. {a:"1", b:"", c:"x y"}
                // gives "a=1&c=x+y".
                if (string.IsNullOrEmpty(pair.Key) || string.IsNullOrEmpty(pair.Value))
                {
                    continue;
                }
                // The separator goes in only before a kept pair after the first, so skipped pairs
                // never leave stray ampersands.
                if (postData.Length > 0)
                {
                    postData.Append("&");
                }
                postData.Append(pair.Key).Append("=").Append(HttpUtility.UrlEncode(pair.Value, Encoding.UTF8));
            }
            return postData.ToString();
        }
    }
}
