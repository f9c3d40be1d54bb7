using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 微小店用户
    /// </summary>
    public class WxUserInfo : WelreraObject
    {

        /// <summary>
        /// Createtime is a DateTime that Json.NET parses from the reply's date string. Gender is an
        /// int code. Ids default to zero when absent.
        /// </summary>
        public ulong Id { get; set; }

        /// <summary>
        /// openid
        /// </summary>
        public string Openid { get; set; }

        /// <summary>
        /// session_key
        /// </summary>
        public string Session_key { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public int Gender { get; set; }

        /// <summary>
        /// 省
        /// </summary>
        public string Province { get; set; }

        /// <summary>
        /// 市
        /// </summary>
        public string City { get; set; }

        /// <summary>
        /// 国家
        /// </summary>
        public string Country { get; set; }

        /// <summary>
        /// 头像地址
        /// </summary>
        public string AvatarUrl { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Createtime { get; set; }

        /// <summary>
        /// 用户档案ID
        /// </summary>
        public ulong Profileid { get; set; }
    }
}
