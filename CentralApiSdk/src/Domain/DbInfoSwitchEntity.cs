using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Base data name with the time used to decide how it is downloaded.
    /// </summary>
    public class DbInfoSwitchEntity : WelreraObject
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public ulong ID { get; set; }
        /// <summary>
        /// 基础信息名称
        /// </summary>
        public string InfoName { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public DateTime ModifiedTime { get; set; }
        /// <summary>
        /// 设置判断依据下载方式
        /// </summary>
        public bool UseModifiedTime { get; set; }
    }
}
