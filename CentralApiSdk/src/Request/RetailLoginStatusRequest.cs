/*
 * Records a cashier login by sending the login type, machine IP, user name and POS id as four
 * named parameters. Two values are numbers and two are strings. WelreraDictionary turns the
 * numbers into text before extra parameters are merged in.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.baseinfo.retailloginstatus
    /// remark:保存收银员登录记录
    /// </summary>
    public class RetailLoginStatusRequest : BaseWelreraRequest<RetailLoginStatusResponse>
    {
        /// <summary>
        /// 登录类型
        /// </summary>
        public int LoginType { get; set; }

        /// <summary>
        /// 机器IP地址
        /// </summary>
        public string MacIp { get; set; }

        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// POS机ID
        /// </summary>
        public ulong PosID { get; set; }

        /// <summary>
        /// No checks run, so an empty user name or a PosID of 0 is still sent.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("logintype", LoginType);
            // MacIp is a string the caller supplies; nothing here reads the machine address.
            parameters.Add("macip", MacIp);
            parameters.Add("username", UserName);
            parameters.Add("posid", PosID);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.baseinfo.retailloginstatus";
        }

    }
}
