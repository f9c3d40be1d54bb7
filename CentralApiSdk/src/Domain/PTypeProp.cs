namespace CentralApiSdk.Domain
{
    /// <summary>
    /// 扩展属性
    /// </summary>
    public class PTypeProp:WelreraObject
    {
        /// <summary>
        /// 属性id
        /// </summary>
        public ulong id { set; get; }

        /// <summary>
        /// 标题
        /// </summary>
        public string title { set; get; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { set; get; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public bool enabled { set; get; }
    }
}
