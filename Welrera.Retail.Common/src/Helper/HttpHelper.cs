/*
 * Sends a UTF-8 JSON body by HTTP POST and returns the response body as text. Failures are not
 * thrown but come back as a string that begins with a network-error prefix, so callers must
 * inspect the text to tell errors from replies.
 */
using System;
using System.Net;
using System.Text;

namespace Welrera.Retail.Common.Helper
{ /// <summary>
    /// Http封装类,用于帮助新接口做上传
    /// </summary>
    public class HttpHelper
    {
        public static string PostDataGetHtml(string url, string postData)
        {
            try
            {
                Encoding encoding = Encoding.UTF8;
                byte[] bytes = encoding.GetBytes(postData);
                Uri uri = new Uri(url);
                HttpWebRequest httpWebRequest = WebRequest.Create(uri) as HttpWebRequest;
                if (httpWebRequest == null)
                {
                    return "Network error:" + new ArgumentNullException("httpWebRequest").Message;
                }
                httpWebRequest.Method = "POST";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.ContentType = "application/json";
                // ContentLength counts encoded bytes, not characters: a body of one Chinese
                // character is 3 bytes in UTF-8.
                httpWebRequest.ContentLength = bytes.Length;
                httpWebRequest.AllowAutoRedirect = true;
                using (System.IO.Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                    requestStream.Close();
                }
                // GetResponse throws WebException for error status codes such as 404 or 500, so
                // those reach the catch below instead of returning their body.
                HttpWebResponse httpWebResponse = httpWebRequest.GetResponse() as HttpWebResponse;
                if (httpWebResponse == null)
                {
                    return "Network error:" + new ArgumentNullException("HttpWebResponse").Message;
                }
                System.IO.Stream responseStream = httpWebResponse.GetResponseStream();
                System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream, System.Text.Encoding.UTF8);
                string str = streamReader.ReadToEnd();
                return str;
            }
            catch (Exception ex)
            {
                return "网络错误(Network error)：" + ex.Message;
            }
        }

    }
}
