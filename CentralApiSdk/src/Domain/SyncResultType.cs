namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum SyncResultType
    {
        /// <summary>
        /// 全部成功 = 1
        /// </summary>
        AllSuccessed = 1,

        /// <summary>
        /// 全部失败 = 2
        /// </summary>
        AllFailed = 2,

        /// <summary>
        /// 部分成功 = 3
        /// </summary>
        PartSuccessed = 3
    }
}
