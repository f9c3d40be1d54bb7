/*
 * Reports a cash register's version by sending its MAC id, login time, version number and POS id.
 * The login time goes in as a DateTime, so WelreraDictionary sets its text format, while the
 * version number is a string the caller builds.
 */
using System.Collections.Generic;
using CentralApiSdk.Response;
using CentralApiSdk.Domain;
using CentralApiSdk.Util;
using System;

namespace CentralApiSdk.Request
{
    /// <summary>
    /// API: central.clientversion.takenotesversion
    /// remark:记录用户收银机的版本信息
    /// </summary>
    public class TakeNotesVersionRequest : BaseWelreraRequest<TakeNotesVersionResponse>
    {
        /// <summary>
        /// 收银机mac
        /// </summary>
        public string MacId { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }

        /// <summary>
        /// 版本编号
        /// </summary>
        public string VersionNumber { get; set; }

        /// <summary>
        /// 收银机的Id
        /// </summary>
        public ulong PosId { get; set; }

        /// <summary>
        /// No checks; a default LoginTime or a PosId of 0 is sent unchanged.
        /// </summary>
        public override void Validate() { }

        public override IDictionary<string, string> GetParameters()
        {
            WelreraDictionary parameters = new WelreraDictionary();
            parameters.Add("macid", MacId);
            parameters.Add("logintime", LoginTime);
            // ClientVersionRequest sends the version as an integer; this request sends it as text.
            parameters.Add("versionnumber", VersionNumber);
            parameters.Add("posid", PosId);
            if (otherParams != null)
                parameters.AddAll(otherParams);

            return parameters;
        }

        public override string GetApiName()
        {
            return "central.clientversion.takenotesversion";
        }

    }
}
