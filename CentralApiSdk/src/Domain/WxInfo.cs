/*
 * Holds two WeChat mini-program payload shapes. Newtonsoft includes every public property, so the
 * mixed-case property names are the keys used by default.
 */
using Newtonsoft.Json;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 微信小程序临时登录凭证 相当于微信开放出来的openId
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class WxOpenInfo : WelreraObject
    {
        public string openid { get; set; }
        public string session_key { get; set; }
        public string unionid { get; set; }
        public string errcode { get; set; }
        public string errMsg { get; set; }
        public string SessionMap { get; set; }
    }

    /// <summary>
    /// Carries the four string fields a mini-program sends with its encrypted user data; nothing
    /// here converts or checks them.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class WxMinAppUserInfo : WelreraObject
    {
        public string RowData { get; set; }
        public string encryptedData { get; set; }
        public string iv { get; set; }
        public string signature { get; set; }
    }
}
