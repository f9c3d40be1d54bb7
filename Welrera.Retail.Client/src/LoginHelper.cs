/*
 * Decides how a login attempt is checked and turns each outcome into a LoginResultModel. Login
 * tests server reachability once and then takes one of two paths. The offline path checks data
 * stored for the company through LoginBiz. The online path chains three remote calls: a
 * retail-capability check for the company, a credential call that yields an auth code, and a token
 * request that exchanges that code; the parsed token info then goes to LoginBiz. Each failure on
 * either path returns early through BuildLoginErrorResult, so callers only need LoginResult and
 * ResultMessage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Welrera.Retail.Client;
using Welrera.Retail.Client.Enum;
using Welrera.Retail.Client.Init;
using Welrera.Retail.Client.Model;
using Welrera.Retail.Client.ViewModel;
using Welrera.Retail.Common;
using Welrera.Retail.Common.Business.Entity;
using Welrera.Retail.Common.Controls;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;
using WelreraWpfCommon;
using System.Windows.Media.Animation;
using System.Web.Script.Serialization;

namespace Welrera.Retail.Client
{
    public static class LoginHelper
    {
        public static LoginResultModel Login(LoginViewModel viewModel)
        {
            #region 通过本地判断用户的在线离线，修改登录方式
            // Reachability is tested on every call, so one view model can log in online on one
            // attempt and offline on the next.
            if (ClientUtils.ImmediatelyServerConnected())
            {
                return OnlineLogin(viewModel);
            }
            else
            {
                return OfflineLogin(viewModel);
            }

            #endregion

        }

        private static LoginResultModel OfflineLogin(LoginViewModel viewModel)
        {
            var companyName = viewModel.CompanyName;

            var loginBiz = new LoginBiz();

            // Offline login needs data already held for the company; without it the user is told
            // to connect for a first login, before any credential check.
            if (!loginBiz.IsHasData(companyName))
            {
                return BuildLoginErrorResult("网络离线，首次登录请联接网络");
            }


            if (!loginBiz.OfflineLoginBussiness(viewModel))
            {
                return BuildLoginErrorResult("网络离线，登录失败，账号或密码错误;\r\n如果该用户是第一次登录，请连接网络");
            }
            // Only the offline success sets LoginType to 1; the online success leaves it at its
            // default.
            LoginResultModel result1 = new LoginResultModel()
            {
                LoginResult = true,
                ResultMessage = "验证成功",
                LoginType = 1
            };

            return result1;
        }



        #region  在线登录

        private static LoginResultModel OnlineLogin(LoginViewModel viewModel)
        {
            #region  执行登录部分

            // One serializer instance parses all three remote responses below.
            var jss = new JavaScriptSerializer();
            //判断是否具有零售功能
            var message = AuthBiz.GetRetailType(viewModel.CompanyName);

            RetailTypeReturnEntity entity = new RetailTypeReturnEntity();

            // The capability reply is classified by its first non-blank character: '<' is taken as
            // an HTML error page, '{' as JSON, and anything else as a plain-text server message.
            // For example, an HTML page containing "502" gives error 999 with "502" appended to
            // the message.
            if (message.TrimStart().StartsWith("<"))
            {
                string webstatus = GetWebStatus(message);
                entity.IsError = true;
                entity.ErrorCode = 999;
                entity.ErrorMessage = "网络请求异常,请稍后重试!" + webstatus;
                Loger.WriteErrorLog("请求开启零售错误:" + message);
            }
            else if (message.TrimStart().StartsWith("{"))
            {
                if (string.IsNullOrEmpty(message))
                {
                    return BuildLoginErrorResult("调用判断是否具有零售功能接口失败，请重试！");
                }
                entity = jss.Deserialize<RetailTypeReturnEntity>(message);
            }
            else
            {
                entity.IsError = true;
                entity.ErrorCode = 999;
                entity.ErrorMessage = message;
                // A plain-text reply about a missing deployment is replaced by a message asking
                // the user to check the product and company name.
                if (message.Contains("未能找到对应的部署"))
                {
                    entity.ErrorMessage = "未能找到公司对应的部署,请确认产品和公司名是否正确~";
                }
                Loger.WriteErrorLog("请求开启零售错误:" + message);
            }


            if (entity.IsError)
            {
                return BuildLoginErrorResult(entity.ErrorMessage);
            }

            // A successful reply still ends the login when the company has no POS capability, and
            // the server's own message is shown.
            if (!entity.Response.HasPos)
            {
                return BuildLoginErrorResult(entity.Response.Message);
            }


            var companyName = viewModel.CompanyName;


            //请求授权 
            string loginMsg = AuthBiz.Login(companyName, viewModel.UserName, viewModel.Password);

            ReturnJsonEntity resultEntity;
            // A credential reply that is not valid JSON is logged and reported to the user as a
            // generic network error.
            try
            {
                resultEntity = jss.Deserialize<ReturnJsonEntity>(loginMsg);
            }
            catch (Exception)
            {
                Loger.WriteErrorLog("请求登录错误:" + loginMsg);
                return BuildLoginErrorResult("网络请求异常,请稍后重试!");
            }



            if (resultEntity.IsError)
            {
                #region  错误信息
                #region 产品/公司/用户不正确

                // Code 15 covers a wrong product, company, user or password. Any store-name
                // mention is removed from the server text, so "公司名,门店名,账号" becomes "公司名,账号".
                if (resultEntity.ErrorCode == 15)
                {
                    string errorMsg = string.IsNullOrEmpty(resultEntity.ErrorMessage) ? "产品、公司名、账号或密码错误，请重新输入" : resultEntity.ErrorMessage;

                    errorMsg = errorMsg.Replace("门店名,", "").Replace("门店名，", "");

                    return BuildLoginErrorResult(errorMsg);

                }
                #endregion

                #region 授权码获取错误

                // Codes defined in WebResponseType are logged in full but shown only as a generic
                // authorization failure. Other error codes fall through to the AuthCode check.
                if (System.Enum.IsDefined(typeof(WebResponseType), resultEntity.ErrorCode))
                {
                    Loger.WriteErrorLog("登录失败，错误原因：" + resultEntity.ErrorMessage);
                    return BuildLoginErrorResult("授权失败，请重试！");
                }
                #endregion 

                #endregion
            }

            if (string.IsNullOrEmpty(resultEntity.Response.AuthCode))
            {
                return BuildLoginErrorResult("拉取AuthCode失败，请重试！");
            }


            // The auth code from the credential call is exchanged, together with the company name,
            // for a token.
            string tokenJson = AuthBiz.GetToken(resultEntity.Response.AuthCode, companyName);



            if (string.IsNullOrEmpty(tokenJson))
            {
                return BuildLoginErrorResult("获取Token失败,请重试");
            }

            AuthToken authToken = jss.Deserialize<AuthToken>(tokenJson);

            //获取Token错误
            if (authToken.IsError)
            {
                Loger.WriteErrorLog("登录失败，错误原因：" + authToken.errormessage);

                // A server timeout message is replaced by one telling the user to correct the
                // local clock.
                if (authToken.errormessage.Contains("对不起，您的请求已超时"))
                {
                    authToken.errormessage = "登录失败:本地请求时间与服务器时间差异过大，请检查并更新本地时间";
                }

                return BuildLoginErrorResult(authToken.errormessage);
            }

            // The token payload is a JSON string nested inside the token response, so it is
            // deserialized a second time.
            string token = authToken.Response.Response;

            var tokenInfo = jss.Deserialize<AuthTokenResponse>(token);


            //执行登录bizz
            LoginBiz loginBiz = new LoginBiz();

            if (!loginBiz.UserLoginBussiness(viewModel, tokenInfo))
            {
                return BuildLoginErrorResult("登录失败，账号或密码错误");
            }



            LoginResultModel result = new LoginResultModel()
            {
                LoginResult = true,
                ResultMessage = "登录成功"
            };


            #endregion
            return result;
        }
        
        #endregion
        #region 构建错误信息LoginResultModel


        /// <summary>
        /// Builds a failed result carrying the message; each error exit in this class returns
        /// through it.
        /// </summary>
        public static LoginResultModel BuildLoginErrorResult(string errorMsg)
        {
            LoginResultModel result = new LoginResultModel()
            {
                LoginResult = false,
                ResultMessage = errorMsg
            };
            return result;
        }

        #endregion
        #region  连接公司名

        /// <summary>
        /// Joins the two names with a hyphen, for example "Acme" and "North" give "Acme-North".
        /// </summary>
        public static string ConvertCompanyName(string companyName, string storeName)
        {
            string retStr = string.Format("{0}-{1}", companyName, storeName);

            return retStr;


        }

        #endregion

        /// <summary>
        /// 获取 异常 信息
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private static string GetWebStatus(string body)
        {
            // Returns the first code found anywhere in the body, checked in the order 404, 502,
            // 504, 500, 403, so a page mentioning both 502 and 500 reports "502". It is an empty
            // string when none appears.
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

        public static bool IsRebulid = false;

    }
}
