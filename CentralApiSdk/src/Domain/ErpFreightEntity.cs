namespace CentralApiSdk.Domain
{
    /// <summary>
    /// Freight company record with name and code.
    /// </summary>
    public class ErpFreightEntity : WelreraObject
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public ulong Id { get; set; }
        /// <summary>
        /// 全名
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string UserCode { get; set; }
    }
}
