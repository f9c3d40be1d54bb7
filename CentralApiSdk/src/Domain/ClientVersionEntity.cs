using System;

namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Client release record used for updates.
    /// </summary>
    public class ClientVersionEntity : WelreraObject
    {
        /// <summary>
        /// 版本号
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// 版本号（仅数字)可用来比较得出最新版本
        /// </summary>
        public int VersionNumber { get; set; }
        /// <summary>
        ///  下载链接
        /// </summary>
        public string FileUrl { get; set; }
        /// <summary>
        ///  文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件MD5
        /// </summary>
        public string FileMD5 { get; set; }
        /// <summary>
        /// 文件 SHA1
        /// </summary>
        public string FileSHA1 { get; set; }
        /// <summary>
        /// 更新描述
        /// </summary>
        public string Description { get; set; }
    }
}
