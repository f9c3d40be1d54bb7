namespace CentralApiSdk.Response
{
    /// <summary>
    /// 修改零售草单响应
    /// </summary>
    public class UpdateRetailBillDrafResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
