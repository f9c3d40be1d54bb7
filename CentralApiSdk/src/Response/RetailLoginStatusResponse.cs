using System;

namespace CentralApiSdk.Response
{
    /// <summary>
    /// 员工登录状态响应
    /// </summary>
    public class RetailLoginStatusResponse : WelreraResponse
    {
        /// <summary>
        /// Id
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// 登录账号名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 登录机器
        /// </summary>
        public string MacIp { get; set; }

        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }

        /// <summary>
        /// 登录状态
        /// </summary>
        public int LoginStatus { get; set; }
    }
}
