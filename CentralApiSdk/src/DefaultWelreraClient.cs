/*
 * Sends signed API calls to one server URL and turns each reply into a WelreraResult<T>. Every
 * Execute overload funnels into ExecuteResult, filling in a null session and the current local
 * time where the caller gives none. ExecuteResult validates the request and builds a
 * WelreraDictionary. It holds the request's parameters plus method, appkey, timestamp, token and
 * any shared system parameters, and is signed with signKey. It is then posted through the client's
 * single WebUtils instance. The gzip flag, the SSL flag and the system parameters are client-wide
 * state: the setters change them, and every later call reads them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralApiSdk.Util;
using Newtonsoft.Json;

namespace CentralApiSdk
{
    /// <summary>
    /// 默认客户端
    /// </summary>
    public class DefaultWelreraClient : IWelreraClient
    {
        /// <summary>
        /// POST target for every call; it is passed unchanged to WebUtils.DoPost.
        /// </summary>
        internal string serverUrl;

        internal string appKey;

        internal string appSecret;

        /// <summary>
        /// Appended to the end of the signing string by WelreraUtils.SignRequest; it is never added
        /// to the posted parameters itself.
        /// </summary>
        internal string signKey;

        /// <summary>
        /// One WebUtils per client: SetIgnoreSSLCheck configures it, and ExecuteResult reads its
        /// targetUrl after posting.
        /// </summary>
        internal WebUtils webUtils;

        /// <summary>
        /// Defaults to true, so each request asks for gzip unless SetUseGzipEncoding(false) is
        /// called first.
        /// </summary>
        internal bool useGzipEncoding = true;

        /// <summary>
        /// 公共系统级参数
        /// </summary>
        internal IDictionary<string, string> systemParameters;

        #region IWelreraClient Members

        /// <summary>
        /// Stores the four values without checking them and creates the WebUtils used for every
        /// call.
        /// </summary>
        public DefaultWelreraClient(string serverUrl, string appKey, string appSecret, string signKey)
        {
            this.appKey = appKey;
            this.appSecret = appSecret;
            this.signKey = signKey;
            this.serverUrl = serverUrl;
            this.webUtils = new WebUtils();
        }

        public void SetUseGzipEncoding(bool useGzipEncoding)
        {
            this.useGzipEncoding = useGzipEncoding;
        }

        public void SetIgnoreSSLCheck(bool ignore)
        {
            this.webUtils.IgnoreSSLCheck = ignore;
        }

        public void SetSystemParameters(IDictionary<string, string> systemParameters)
        {
            // Keeps a reference to the caller's dictionary, so later changes to it show up in
            // later requests; passing null turns the merge off.
            this.systemParameters = systemParameters;
        }

        public WelreraResult<T> Execute<T>(IWelreraRequest<T> request)
            where T : WelreraResponse
        {
            // A null session means the token parameter is left out, because WelreraDictionary.Add
            // drops null values.
            return this.Execute(request, null);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        public WelreraResult<T> Execute<T>(IWelreraRequest<T> request, string session) where T : WelreraResponse
        {
            // Uses local DateTime.Now, which is later formatted as yyyy-MM-dd HH:mm:ss with no
            // time zone.
            return this.Execute(request, session, DateTime.Now);
        }

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <param name="session"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public WelreraResult<T> Execute<T>(IWelreraRequest<T> request, string session, DateTime timestamp)
            where T : WelreraResponse
        {
            return this.ExecuteResult(request, session, timestamp);
        }

        #endregion

        #region Other Execute

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="request"></param>
        /// <param name="session"></param>
        /// <param name="timestamp"></param>
        /// <returns></returns>
        public WelreraResult<T> ExecuteResult<T>(IWelreraRequest<T> request, string session, DateTime timestamp)
            where T : WelreraResponse
        {
            // 将请求中参数验证与转换（将DTO转为字典）
            try
            {
                // Only a WelreraException becomes an error result; any other exception from
                // Validate propagates to the caller.
                request.Validate();
            }
            catch (WelreraException ex)
            {
                return CreateErrorResult<T>(ex.ErrorCode, ex.ErrorMsg);
            }

            // The base copy constructor takes the request's parameters as they are, so they skip
            // the null and empty filtering that the Add calls below apply.
            var txtParams = new WelreraDictionary(request.GetParameters());
            // Each Add overwrites an existing key, so a non-empty standard value replaces any
            // request parameter called method, appkey, timestamp or token; empty or null values
            // are dropped.
            txtParams.Add(Constants.METHOD, request.GetApiName());
            txtParams.Add(Constants.APP_KEY, this.appKey);
            txtParams.Add(Constants.TIMESTAMP, timestamp.ToString(Constants.DATE_TIME_FORMAT));
            txtParams.Add(Constants.TOKEN, session);

            // Merged after the standard values, so a system parameter with the same key overrides
            // them, and merged before signing, so its values are covered by the signature.
            if (systemParameters != null)
            {
                txtParams.AddAll(systemParameters);
            }

            // Signing runs last, over every parameter added so far, and its result is stored under
            // sign.
            txtParams.Add(Constants.SIGN,
                          WelreraUtils.SignRequest(txtParams, this.signKey));

            // 启用GZIP时必须要设置Header
            if (this.useGzipEncoding)
            {
                // Writes into the dictionary returned by GetHeaderParameters; the same call
                // supplies the headers for DoPost below.
                request.GetHeaderParameters()[Constants.ACCEPT_ENCODING] = Constants.CONTENT_ENCODING_GZIP;
            }

            string body = string.Empty;
            WelreraResult<T> result;
            try
            {
                // body
                body = this.webUtils.DoPost(this.serverUrl, txtParams, request.GetHeaderParameters());
                result = new WelreraResult<T>();
                // A reply starting with '<' after leading whitespace is treated as an HTML or XML
                // error page; it becomes error 999, with any status code found by GetWebStatus
                // appended to the message.
                if (body.TrimStart().StartsWith("<"))
                {
                    string webStatus = this.GetWebStatus(body);
                    result.IsError = true;
                    result.ErrorCode = 999;
                    result.ErrorMessage = "网络请求异常,请稍后重试!" + webStatus;
                    result.Body = body;
                    return result;
                }

                // Any other reply not opening with '{' is also error 999; a plain-text body goes
                // back verbatim in both ErrorMessage and Body.
                if (!body.TrimStart().StartsWith("{"))
                {
                    result.IsError = true;
                    result.ErrorCode = 999;
                    result.ErrorMessage = body;
                    result.Body = body;
                    return result;
                }

                // result
                result = JsonConvert.DeserializeObject<WelreraResult<T>>(body);


                // Body and TargetUrl are set after deserialization, replacing anything the JSON
                // held under those names.
                result.Body = body;
                result.TargetUrl = this.webUtils.targetUrl;
                return result;
            }
            catch (Exception ex)
            {
                // Every exception from posting or parsing reaches the caller; no error result is
                // built for it.
                throw ex;
            }
        }

        /// <summary>
        /// Searches the whole body text in the fixed order 404, 502, 504, 500, 403, and the first
        /// match wins. A page containing both 500 and 404 reports 404, and a page with none of them
        /// gives an empty string.
        /// </summary>
        private string GetWebStatus(string body)
        {
            if (body.Contains("404"))
            {
                return "404";
            }

            if (body.Contains("502"))
            {
                return "502";
            }

            if (body.Contains("504"))
            {
                return "504";
            }

            if (body.Contains("500"))
            {
                return "500";
            }

            if (body.Contains("403"))
            {
                return "403";
            }
            return "";
        }

        /// <summary>
        /// 创建一个错误结果
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="errCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        internal WelreraResult<T> CreateErrorResult<T>(int errCode, string errMsg) where T : WelreraResponse
        {
            // Only IsError, ErrorCode and ErrorMessage are filled; Body and TargetUrl stay null
            // because nothing was sent.
            return new WelreraResult<T>
                {
                    ErrorCode = errCode,
                    ErrorMessage = errMsg,
                    IsError = true,
                    Response = null
                };
        }

        #endregion
    }
}
