namespace CentralApiSdk.Response
{
    /// <summary>
    /// 客户端版本响应
    /// </summary>
    public class ClientVersionResponse : WelreraResponse
    {
        /// <summary>
        /// 版本信息
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 版本编号
        /// </summary>
        public int VersionNumber { get; set; }

        /// <summary>
        /// 文件URl
        /// </summary>
        public string FileUrl { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 文件md5
        /// </summary>
        public string FileMD5 { get; set; }

        /// <summary>
        /// 文件sha1
        /// </summary>
        public string FileSHA1 { get; set; }

        /// <summary>
        /// 描述信息
        /// </summary>
        public string Description { get; set; }


        /// <summary>
        /// 是否升级
        /// </summary>
        public bool IsUpgrade { get; set; }
    }
}
