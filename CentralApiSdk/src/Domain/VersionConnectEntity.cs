using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 调用A（B ）版本 时的历史记录
    /// </summary>
    public class VersionConnectEntity : WelreraObject
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// 机器码
        /// </summary>
        public string MacId { get; set; }
        /// <summary>
        /// 登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }
        /// <summary>
        /// 登录IP
        /// </summary>
        public string LoginIp { get; set; }
        /// <summary>
        /// 版本号
        /// </summary>
        public string VersionNumber { get; set; }
        /// <summary>
        /// 打印机串口号
        /// </summary>
        public ulong PosId { get; set; }
        /// <summary>
        /// 是否异常退出
        /// </summary>
        public short IsException { get; set; }
        /// <summary>
        /// 租户ID
        /// </summary>
        public ulong ProfileId { get; set; }
    }
}
