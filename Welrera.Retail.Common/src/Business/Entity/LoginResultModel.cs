namespace Welrera.Retail.Common.Business.Entity
{
    /// <summary>
    /// 登录验证返回的信息
    /// </summary>
    public class LoginResultModel
    {
        /// <summary>
        /// 登录结果
        /// </summary>
        public bool LoginResult 
        { get; set; }
        /// <summary>
        /// 登录返回信息
        /// </summary>
        public string ResultMessage 
        { get; set; }
        /// <summary>
        /// 员工的代码，没有则为空
        /// </summary>
        public string EtypeId 
        { get; set; }
        /// <summary>
        /// 登录类型
        /// </summary>
        public int LoginType 
        { get; set; }
    }
}
