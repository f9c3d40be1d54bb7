/*
 * Sends signed requests to a remote auth service and refreshes stored operator tokens. Login and
 * the token grants each serialize a small payload with a timestamp, AES-encrypt it with AppSecret,
 * then sign it by taking a SHA-256 hash of the JSON of appkey, the ciphertext and signkey. Appkey,
 * ciphertext and signature are then posted as form fields. GetEncryptPassword runs the same
 * encrypt-and-sign steps without a timestamp and returns only the hash. GetNeedRefreshToken reads
 * operators whose access token is close to expiry, calls Refresh for each and writes the answered
 * tokens back. The four static fields are read from AuthParameters once, when the type is
 * initialized, and every call shares them.
 */
using CentralApiSdk.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Welrera.Retail.Common.Helper;
using System.Data;
using System.Windows;
using Dapper;
namespace Welrera.Retail.Common.Utils
{
    public class AuthUtils
    {
        /// <summary>
        /// Copied when the type initializes, so a later reassignment of AuthParameters.AppKey is
        /// not seen here.
        /// </summary>
        static string AppKey = AuthParameters.AppKey;
        public static string AppSecret = AuthParameters.AppSecret;
        /// <summary>
        /// SignKey goes only into the hashed JSON and is never posted as a field, so it affects the
        /// signature without being sent.
        /// </summary>
        static string SignKey = AuthParameters.SignKey;
        static string WebAddress = AuthParameters.WebAddress;
        /// <summary>
        /// The timestamp is DateTime.Now formatted with the current culture, so the encrypted
        /// payload changes on every call even for the same credentials.
        /// </summary>
        public static string Login(String company, String user, String pwd)
        {
            //能量中枢请求
            var login = new
            {
                time = DateTime.Now.ToString(),
                name = user,
                ename = company,
                pwd = pwd
            };
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string JSON = serializer.Serialize(login);
            string encryptJson = TextOperateHelper.AESEncrypt(JSON, AppSecret);

            // The JSON text that gets hashed depends on these property names and their order;
            // renaming or reordering them changes every signature.
            var signMap = new
            {
                appkey = AppKey,
                p = encryptJson,
                signkey = SignKey
            };

            JSON = serializer.Serialize(signMap);
            string sha256 = TextOperateHelper.SHA256Encrypt(JSON);
            var url = WebAddress + "login";
            WebUtils webUtils = new WebUtils();
            // The posted field is named "sign", while the hashed JSON holds the same appkey and p
            // plus signkey.
            var param = new Dictionary<string, string>();
            param.Add("appkey", AppKey);
            param.Add("p", encryptJson);
            param.Add("sign", sha256);
            // The raw response text is returned unparsed; GetNeedRefreshToken deserializes it into
            // AuthToken.
            return webUtils.DoPost(url, param);
        }
        /// <summary>
        /// Get and Refresh differ only in grant_type; code is an auth code for Get and a refresh
        /// token for Refresh.
        /// </summary>
        public static string Get(String code)
        {
            var grantType = "auth_token";
            return Post(grantType, code);
        }
        public static string Refresh(String code)
        {
            var grantType = "refresh_token";
            return Post(grantType, code);
        }
        /// <summary>
        /// Same encrypt-and-sign flow as Login, posted to the "token" endpoint with grant_type and
        /// code instead of credentials.
        /// </summary>
        public static string Post(String grantType, String code)
        {
            var url = WebAddress + "token";
            var tokenMap = new
            {
                time = DateTime.Now.ToString(),
                grant_type = grantType,
                code = code
            };

            JavaScriptSerializer serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(tokenMap);
            var encryptJson = TextOperateHelper.AESEncrypt(json, AppSecret);

            var signMap = new
            {
                appkey = AppKey,
                p = encryptJson,
                signkey = SignKey
            };

            json = serializer.Serialize(signMap);

            var sha256 = TextOperateHelper.SHA256Encrypt(json);
            var param = new Dictionary<string, string>();
            param.Add("appkey", AppKey);
            param.Add("p", encryptJson);
            param.Add("sign", sha256);

            WebUtils webUtils = new WebUtils();
            var result = webUtils.DoPost(url, param);
            return result;
        }

        /// <summary>
        /// With no timestamp, the same company, user and password always give the same hash, and no
        /// request is made.
        /// </summary>
        public static string GetEncryptPassword(String companyName, String userName, String password)
        {
            var loginMap = new
            {
                name = userName,
                ename = companyName,
                pwd = password
            };
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            var json = serializer.Serialize(loginMap);
            var encryptJson = TextOperateHelper.AESEncrypt(json, AppSecret);
            var signMap = new
            {
                appkey = AppKey,
                p = encryptJson,
                signkey = SignKey
            };

            json = serializer.Serialize(signMap);

            return TextOperateHelper.SHA256Encrypt(json);
        }

        /// <summary>
        /// Refreshes every operator whose refresh token is still valid and whose access token
        /// expires within 3 days. Refreshes run one per second; the tokens of each answered
        /// refresh are stored, and an operator whose refresh fails keeps the old ones.
        /// </summary>
        internal void GetNeedRefreshToken()
        {
            using (IDbConnection conn = DbCreator.GetOpenConn())
            {
                // Matches operators whose refresh token expires after today and whose access token
                // expires before three days from now.
                string sql = "SELECT * FROM BF_Operator where ReExpiresTime > date('now') and TokenExpires< date('now', '+3 day')";
                var expireOper = conn.Query<Welrera.Retail.Entity.Business.Entity.OperatorEntity>(sql);
                if (expireOper == null || expireOper.Count() == 0)
                {
                    return;
                }
                expireOper.ToList().ForEach(item =>
                {
                    var res = AuthUtils.Refresh(item.RefreshToken);
                    // An empty reply, an IsError reply or one without Response leaves the
                    // operator's stored tokens unchanged; the inner Response string is itself JSON
                    // and is parsed a second time.
                    var reply = string.IsNullOrWhiteSpace(res) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<Business.Entity.AuthToken>(res);
                    if (reply != null && !reply.IsError && reply.Response != null)
                    {
                        var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<Business.Entity.AuthTokenResponse>(reply.Response.Response);
                        item.AuthTime = resp.TimeStamp;
                        item.AuthToken = resp.Auth_Token;
                        item.RefreshToken = resp.Refresh_Token;
                        // Both expiries count from the server's TimeStamp, not local time:
                        // TimeStamp 10:00 with Expires_In 7200 gives 12:00.
                        item.TokenExpires = resp.TimeStamp.AddSeconds(resp.Expires_In);
                        item.ReExpiresTime = resp.TimeStamp.AddSeconds(resp.Re_Expires_In);
                        new Business.MasterDAL().UpdateOperatorEntity(item);
                    }
                    // The pause runs after every operator, whether or not its refresh succeeded,
                    // and blocks the calling thread.
                    System.Threading.Thread.Sleep(1000);
                });
            }
        }
    }
}
