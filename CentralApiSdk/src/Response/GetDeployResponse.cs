namespace CentralApiSdk.Response
{
    /// <summary>
    /// 获取部署计划响应
    /// </summary>
    public class GetDeployResponse : WelreraResponse
    {
        /// <summary>
        /// 部署名称
        /// </summary>
        public string DeployName { get; set; }

        /// <summary>
        /// 泛域名地址
        /// </summary>
        public string VirtualSubDomain { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
