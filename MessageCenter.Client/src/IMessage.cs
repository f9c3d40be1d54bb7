namespace MessageCenter.Client
{
    public interface IMessage
    {
        /// <summary>
        /// 公司ID
        /// </summary>
        string CompanyId { set; get; }

        /// <summary>
        /// 验证标识
        /// </summary>
        string Token { set; get; }

        /// <summary>
        /// 开始同步
        /// </summary>
        void StartSync();
    }
}
