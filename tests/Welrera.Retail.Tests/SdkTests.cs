/*
 * Tests the central API client by standing up a one-shot HttpListener on a local port. The
 * listener reads the posted form, hands it and the headers to a test's check, and replies with
 * canned text, gzip-compressed when the client asks for it. The client tests check the posted
 * method, appkey, token and sign fields, and how JSON error replies and non-JSON replies land in
 * ErrorCode and ErrorMessage. The sign test recomputes the expected MD5 by hand, and the scale
 * test feeds raw frames to the weight parser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using CentralApiSdk;
using CentralApiSdk.Request;
using CentralApiSdk.Util;
using ComPos;
using ComPos.SteelYards;
using Xunit;

namespace Welrera.Retail.Tests
{
    /// <summary>
    /// The central API client against a local listener that plays the server, the sign, and the scale's frame parser.
    /// </summary>
    public class SdkTests
    {
        /// <summary>
        /// Serves one request: hands its form and headers to the check, answers with the reply (gzip when asked).
        /// </summary>
        private static string ServeOnce(string reply, Action<Dictionary<string, string>, WebHeaderCollection> check, Func<string, WelreraResult<CentralApiSdk.Response.GetStoreIDResponse>> call)
        {
            // Each call gets its own free port, so its listener prefix belongs to that call alone.
            int port = TestDb.FreePort();
            string url = "http://127.0.0.1:" + port + "/api/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The listener works on a pool task so that call can block on its request from
                // this thread; server.Wait afterwards also surfaces any assertion thrown inside
                // check.
                var server = Task.Run(() =>
                {
                    var ctx = listener.GetContext();
                    string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    var form = HttpUtility.ParseQueryString(body);
                    check(form.AllKeys.ToDictionary(k => k, k => form[k]), (WebHeaderCollection)ctx.Request.Headers);
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    Stream output = ctx.Response.OutputStream;
                    // Compression depends only on the request header, so the success test also
                    // proves the client can read a gzip body.
                    if ((ctx.Request.Headers["Accept-Encoding"] ?? "").Contains("gzip"))
                    {
                        ctx.Response.AddHeader("Content-Encoding", "gzip");
                        output = new GZipStream(output, CompressionMode.Compress);
                    }
                    output.Write(bytes, 0, bytes.Length);
                    // Closing the gzip wrapper writes its footer and closes the response stream
                    // under it, which ends the response the client is reading.
                    output.Close();
                });
                var result = call(url);
                server.Wait();
                // Flattens the result to "code|message|storeId", with an empty store part when
                // Response is null; a success with StoreID 42 and no message gives "0||42".
                return result == null ? null : result.ErrorCode + "|" + result.ErrorMessage + "|" + (result.Response == null ? "" : result.Response.StoreID.ToString());
            }
        }

        [Fact]
        public void ExecutePostsSignedFormAndParsesReply()
        {
            Dictionary<string, string> sent = null;
            string acceptEncoding = null;
            string result = ServeOnce("{\"RequestId\":1,\"IsError\":false,\"ErrorCode\":0,\"Response\":{\"StoreID\":42}}",
                (form, headers) => { sent = form; acceptEncoding = headers["Accept-Encoding"]; },
                url => new DefaultWelreraClient(url, "app", "", "KEY").Execute(new GetStoreIDRequest(), "tok"));

            Assert.Equal("0||42", result);
            Assert.Equal("central.baseinfo.getstoreid", sent["method"]);
            Assert.Equal("app", sent["appkey"]);
            Assert.Equal("tok", sent["token"]);
            Assert.Equal("gzip", acceptEncoding);
            // The sign covers every other posted field, so removing it and re-signing with the
            // same key must reproduce it exactly.
            var unsigned = new Dictionary<string, string>(sent);
            unsigned.Remove("sign");
            Assert.Equal(WelreraUtils.SignRequest(unsigned, "KEY"), sent["sign"]);
        }

        [Fact]
        public void ErrorAndNonJsonRepliesTakeTheirBranches()
        {
            Func<string, string> run = reply => ServeOnce(reply, (f, h) => { },
                url => new DefaultWelreraClient(url, "app", "", "KEY").Execute(new GetStoreIDRequest(), null));

            // An IsError reply passes its code and message through, and the null Response leaves
            // the store part empty.
            Assert.Equal("15|token invalid|", run("{\"IsError\":true,\"ErrorCode\":15,\"ErrorMessage\":\"token invalid\",\"Response\":null}"));
            // The listener answers with status 200, so the 502 at the end of the expected fixed
            // message can only come from the body text; the code becomes 999.
            Assert.Equal("999|网络请求异常,请稍后重试!502|", run("<html>502 Bad Gateway</html>"));
            // A plain non-JSON body with no markup becomes the message itself, still with code
            // 999.
            Assert.Equal("999|busy|", run("busy"));
        }

        [Fact]
        public void SignSortsOrdinallySkipsEmptyValuesAndAppendsKey()
        {
            // Ordinal order puts "B" (0x42) before "a" and "b", and "c" is dropped for its empty
            // value, so the signed text is "B3a1b2" followed by the key "K".
            var parameters = new Dictionary<string, string> { { "b", "2" }, { "a", "1" }, { "B", "3" }, { "c", "" } };
            string expected;
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                // The expected digest is uppercase hex, two digits per byte.
                expected = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes("B3a1b2K")).Select(b => b.ToString("X2")));
            }
            Assert.Equal(expected, WelreraUtils.SignRequest(parameters, "K"));
        }

        [Fact]
        public void ScaleFrameGivesItsWeight()
        {
            // For DJLow, an upper-case W frame with kg yields its number as written.
            Assert.Equal("1.234", CommonAnalysis.AnalysisWeightString(SteelTypeEnmu.DJLow, "W  1.234kg"));
            // A lower-case w, a comma decimal and a "kgs" unit are accepted too, and the comma
            // comes back as a dot.
            Assert.Equal("0.5", CommonAnalysis.AnalysisWeightString(SteelTypeEnmu.DJLow, "w 0,5kgs"));
            // A frame without a unit yields an empty string.
            Assert.Equal(string.Empty, CommonAnalysis.AnalysisWeightString(SteelTypeEnmu.DJLow, "w 1.2"));
            // The same valid frame read as plain DJ yields nothing, so the parse depends on the
            // scale type.
            Assert.Equal(string.Empty, CommonAnalysis.AnalysisWeightString(SteelTypeEnmu.DJ, "W  1.234kg"));
        }
    }
}
