namespace CentralApiSdk.Response
{
    /// <summary>
    /// 提交采购单响应
    /// </summary>
    public class TakeNotesVersionResponse : WelreraResponse
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Successed { get; set; }
    }
}
