namespace Welrera.Retail.Common
{
    /// <summary>
    /// 升级脚本
    /// </summary>
    public interface IUpgrade
    {
        /// <summary>
        /// 升级方法
        /// </summary>
        /// <param name="connstr">数据库连接</param>
        /// <param name="toVersionNumber">升级后的版本</param>
        void Upgrade(string connstr, int toVersionNumber);
    }
}
