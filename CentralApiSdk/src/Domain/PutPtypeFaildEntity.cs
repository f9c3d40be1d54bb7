namespace CentralApiSdk.Domain
{
    /// <summary>
    /// One product that failed to upload, with a failure type code and the reason message.
    /// </summary>
    public class PutPtypeFaildEntity : WelreraObject
    {
        /// <summary>
        /// 商品Id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string FullName { set; get; }

        /// <summary>
        /// 失败类型
        /// </summary>
        public int FailedType { set; get; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string Message { set; get; }
    }
}
