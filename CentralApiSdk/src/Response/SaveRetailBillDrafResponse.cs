namespace CentralApiSdk.Response
{
    /// <summary>
    /// 保存零售草单响应
    /// </summary>
    public class SaveRetailBillDrafResponse : WelreraResponse
    {

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 单据号
        /// </summary>
        public ulong Vchcode { get; set; }

        /// <summary>
        /// 总记录数
        /// </summary>
        public int TotalResults { get; set; }
    }
}
