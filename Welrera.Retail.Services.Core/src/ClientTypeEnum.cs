namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum ClientTypeEnum
    {
        /// <summary>
        /// 收银客户端
        /// </summary>
        CrmClient = 1
    }
}
