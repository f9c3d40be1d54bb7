namespace Welrera.Retail.Services.Core.Interface
{
    /// <summary>
    /// Excute selects between the online and offline operations.
    /// </summary>
    public interface IOnlineOffline<T, R>
    {
        /// <summary>
        /// 执行在线操作
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        T OnlineExcute(R request);
        /// <summary>
        /// 执行离线操作
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        T OfflineExcute(R request);

        /// <summary>
        /// Runs the online or offline operation, whichever applies.
        /// </summary>
        T Excute(R request);
    }
}
