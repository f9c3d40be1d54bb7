/*
 * Stores one third-party authorization: access and refresh tokens with their expiry values, the
 * openId, links to an employee, a company and a type, and an isExpires flag.
 */
using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// expires_in and refresh_expires_in are plain ints and appType is a string; nothing here
    /// checks them against beginTime or isExpires.
    /// </summary>
    public class ThirdAuthEntity : WelreraObject
    {
        //主键
        public ulong id { get; set; }
        //接口调用凭证
        public string access_token { get; set; }
        //调用凭证超时时间
        public int expires_in { get; set; }
        //刷新凭证
        public string refresh_token { get; set; }
        //刷新凭证有效期，为授权公用时间+30天   
        public int refresh_expires_in { get; set; }
        //授公用权开始时间（目前为新建、刷新的时间）
        public DateTime beginTime { get; set; }
        //第三方平台appKey
        public string openId { get; set; }
        //员工标识符
        public ulong etypeId { get; set; }
        //公司标识
        public ulong profileid { get; set; }
        //创建时间
        public DateTime createTime { get; set; }
        //淘宝0 微信1
        public string appType { get; set; }
        //类型id
        public ulong aTypeid { get; set; }
        //服务凭证是否失效
        public bool isExpires { get; set; }
    }
}
