namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 上传订单失败实体
    /// </summary>
    public class SyncOrderFailedEntity : WelreraObject
    {
        /// <summary>
        /// 订单单号
        /// </summary>
        public string LocalNumber { set; get; }

        /// <summary>
        /// 订单上传失败类型
        /// </summary>
        public int FailedType { set; get; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string SyncMessage { set; get; }
    }

    /// <summary>
    /// 上传订单失败实体
    /// </summary>
    public class SyncConfirmFailedEntity : WelreraObject
    {
        /// <summary>
        /// 订单单号
        /// </summary>
        public string LocalNumber { set; get; }

        /// <summary>
        /// 订单上传失败类型
        /// </summary>
        public int FailedType { set; get; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string SyncMessage { set; get; }
    }
}
