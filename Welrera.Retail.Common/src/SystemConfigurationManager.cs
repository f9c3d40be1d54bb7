/*
 * Reads five appSettings entries into public static fields once, when the class is first used. A
 * missing key leaves its field null, and the values are not read again afterwards.
 */
using System.Configuration;
using Welrera.Retail.Entity;
using Welrera.Retail.Common.Utils;

namespace Welrera.Retail.Common
{
    public static class SystemConfigurationManager
    {
        /// <summary>
        /// 网站前缀
        /// </summary>
        public static string WebSiteAddress =  ConfigurationManager.AppSettings["posWebSite"];
        /// <summary>
        /// 消息服务器地址
        /// </summary>
        public static string ServerUri = ConfigurationManager.AppSettings["MsgServerUri"];
        /// <summary>
        /// 消息服务器HubName
        /// </summary>
        public static string HubName = ConfigurationManager.AppSettings["MsgHubName"];

        public static string AppKey = ConfigurationManager.AppSettings["appKey"];

        public static string AppSecretKey = ConfigurationManager.AppSettings["appSecretKey"];
    }
}
