/*
 * Static helpers that call the authorization service at AuthParameters.WebAddress and store the
 * tokens it returns. Each remote call builds an anonymous object, serializes it with
 * JavaScriptSerializer and hashes the JSON with SHA256Encrypt into a sign field. It then posts
 * that sign with plain form fields through WebUtils.DoPost and returns the raw response text.
 * GetToken and Refresh share Post and differ only in grant type. Refresh parses the reply, and
 * UpdateOperatorToken persists such a reply to an operator row.
 */
using System;
using System.Collections.Generic;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Helper;
using Welrera.Retail.Common.Utils;
using Welrera.Retail.Common.Business.Entity;
using Dapper;
using CentralApiSdk.Util;
using System.Web.Script.Serialization;

namespace Welrera.Retail.Services.Core.Biz
{
    public class AuthBiz
    {
        //获取零售类型
        public static string GetRetailType(string company)
        {
            // Starts empty so that a failure, which the catch only logs, yields an empty string
            // rather than an exception; callers must treat an empty result as no answer.
            var result = string.Empty;
            try
            {
                var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                var param = new
                {
                    requestTime = time,
                    companyname = company
                };

                var jsonSer = new JavaScriptSerializer();
                // The sign is a hash of this object's JSON text, so renaming its members or
                // changing their values or the time format yields a different sign.
                var sign = TextOperateHelper.SHA256Encrypt(jsonSer.Serialize(param));

                var url = AuthParameters.WebAddress + "retailtype";
                var client = new WebUtils();

                var postData = new Dictionary<string, string>();
                postData.Add("Company", company);
                postData.Add("Companyname", company);
                postData.Add("gatewayignore", "1");
                postData.Add("appkey", AuthParameters.AppKey);
                postData.Add("sign", sign);

                result = client.DoPost(url, postData);

            }
            catch (Exception ex)
            {
                Loger.WriteLog("调用判断账户是否开启零售接口异常：[" + ex.Message + "]");
            }

            return result;
        }

        public static string Login(string company, string user, string pwd)
        {
            var urlLogin = AuthParameters.WebAddress + "login";
            var client = new WebUtils();

            var jsonSer = new JavaScriptSerializer();

            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // type is fixed at 1 and appears only in the signed object, not among the posted form
            // fields.
            var param = new
            {
                appkey = AuthParameters.AppKey,
                companyname = company,
                password = pwd,
                productType = AuthParameters.ProductType,
                requestTime = time,
                type = 1,
                user = user,

            };

            var sign = TextOperateHelper.SHA256Encrypt(jsonSer.Serialize(param));

            var postData = new Dictionary<string, string>();
            postData.Add("appkey", AuthParameters.AppKey);
            postData.Add("gatewayignore", "1");
            postData.Add("Companyname", company);
            postData.Add("ProductType", AuthParameters.ProductType.ToString());
            postData.Add("Password", pwd);
            postData.Add("User", user);
            postData.Add("RequestTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            postData.Add("sign", sign);

            return client.DoPost(urlLogin, postData);
        }

        public static string GetToken(string AuthCode, string companyName = "")
        {
            // auth_token exchanges an authorization code for a token; Refresh sends the same
            // request through Post with refresh_token instead.
            const string grantType = "auth_token";
            return Post(grantType,AuthCode,companyName);
        }

        public static AuthTokenResponse Refresh(string etypeid, string code, string companyname = "")
        {
            const string grantType = "refresh_token";
            // The reply is JSON whose Response.Response member is itself a JSON string, so it is
            // deserialized twice: first into AuthToken, then the inner string into
            // AuthTokenResponse. A blank reply throws with a message asking the user to retry
            // later or log in again.
            var res = Post(grantType,code,companyname);

            if (string.IsNullOrWhiteSpace(res))
                throw new Exception("Token刷新失败，请等几分钟之后再重试或交班重新登录之后再重试");
            var response = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthToken>(res);

            return Newtonsoft.Json.JsonConvert.DeserializeObject<AuthTokenResponse>(response.Response.Response);
        }

        /// <summary>
        /// 获取或刷新Token
        /// </summary>
        public static string Post(string grantType, string code, string companyname = "")
        {
            var url = AuthParameters.WebAddress + "token";
            //pos授权
            var jsonSer = new JavaScriptSerializer();

            // The same time string is both signed and posted as RequestTime, keeping the two
            // values identical.
            var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            var param = new
            {
                appkey = AuthParameters.AppKey,
                authcode = code,
                grantType = grantType,
                productType = AuthParameters.ProductType,
                requestTime = time,
            };

            var sign = TextOperateHelper.SHA256Encrypt(jsonSer.Serialize(param));

            var postData = new Dictionary<string, string>();
            postData.Add("appkey", AuthParameters.AppKey);
            postData.Add("Companyname", companyname);
            postData.Add("gatewayignore", "1");
            postData.Add("authcode", code);
            postData.Add("ProductType", AuthParameters.ProductType.ToString());
            postData.Add("GrantType", grantType);
            postData.Add("RequestTime", time);
            postData.Add("sign", sign);

            var client2 = new CentralApiSdk.Util.WebUtils();
            var res = client2.DoPost(url, postData);
            return res;
        }

        public static string GetEncryptPassword(string companyName, string userName, string password)
        {
            // User and company names are lowercased but the password is not, so name casing does
            // not affect the result while password casing does.
            var loginWord = new
            {
                user = userName.ToLower(),
                company = companyName.ToLower(),
                pwd = password
            };
            var jsonSer = new JavaScriptSerializer();
            var data = TextOperateHelper.AESEncrypt(jsonSer.Serialize(loginWord), AuthParameters.AESKey);
            var forSign = new
            {
                appKey = AuthParameters.AppKey,
                data = data,
                signKey = AuthParameters.SignKey
            };
            // The AES ciphertext is hashed together with the app key and sign key, so the returned
            // value is the hash of those three, not the ciphertext itself.
            return TextOperateHelper.SHA256Encrypt(jsonSer.Serialize(forSign));
        }

        public static void UpdateOperatorToken(string id, AuthTokenResponse entity)
        {
            using (var conn = DbCreator.GetOpenConn())
            {
                // Expiry columns are absolute times derived from TimeStamp. With Expires_In 7200,
                // TokenExpires is two hours after TimeStamp, and ReExpiresTime works the same way
                // with Re_Expires_In. Values are passed as Dapper parameters.
                conn.Execute("Update BF_Operator set AuthToken = @AuthToken, RefreshToken = @RefreshToken, AuthTime = @AuthTime, TokenExpires = @TokenExpires, ReExpiresTime = @ReExpiresTime " +
                    " Where ID = @ID", new
                {
                    AuthToken = entity.Auth_Token,
                    RefreshToken = entity.Refresh_Token,
                    AuthTime = entity.TimeStamp,
                    TokenExpires = entity.TimeStamp.AddSeconds(entity.Expires_In),
                    ReExpiresTime = entity.TimeStamp.AddSeconds(entity.Re_Expires_In),
                    ID = id
                });
            }
        }
    }
}
