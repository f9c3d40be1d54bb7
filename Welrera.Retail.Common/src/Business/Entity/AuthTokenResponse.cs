using System;

namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 返回的实体
    /// </summary>
    public class AuthTokenResponse
    {

        /// <summary>
        /// 请示的Token键
        /// </summary>
        /// 
        public string AppKey { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime TimeStamp { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        public string Auth_Token { get; set; }
        /// <summary>
        /// 刷新授权码
        /// </summary>
        public string Refresh_Token { get; set; }
        /// <summary>
        /// 授权时间
        /// </summary>
        public double Expires_In { get; set; }
        /// <summary>
        /// 刷新授权时间（7*24小时之间内登入会重置上面的授权时间）
        /// </summary>
        public double Re_Expires_In { get; set; }
        /// <summary>
        /// 员工的ID
        /// </summary>
        public ulong Employee_Id { get; set; }
    }
}
