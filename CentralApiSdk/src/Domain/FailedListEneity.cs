namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Generic upload failure report. Unlike PutPtypeFaildEntity, its id is a string.
    /// </summary>
    public class FailedListEneity : WelreraObject
    {
        /// <summary>
        /// id
        /// </summary>
        public string id { set; get; }

        /// <summary>
        /// 失败类型
        /// </summary>
        public int FailedType { set; get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 失败原因
        /// </summary>
        public string Message { set; get; }
    }
}
