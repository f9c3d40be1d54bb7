namespace Welrera.Retail.Common.Message
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 切换插件
        /// </summary>
        ChangePlugin=0,
        /// <summary>
        /// 切换视图
        /// </summary>
        ChangeView = 1,
        /// <summary>
        /// 返回上一个视图
        /// </summary>
        BackToLastView = 2,
        /// <summary>
        /// 返回主界面
        /// </summary>
        BackToMain = 3,
        /// <summary>
        /// Values run 0 to 7 with no gaps and are explicit, so reordering members keeps their
        /// numbers. A new member needs the next free value.
        /// </summary>
        NewMain = 4,
        /// <summary>
        /// 向视图发送消息
        /// </summary>
        NotifyMessageToView = 5,

        /// <summary>
        /// 向插件发送消息
        /// </summary>
        NotifyMessageToPlugin = 6,
        /// <summary>
        /// 向主界面发送消息
        /// </summary>
        NotifyMessageToMain = 7,
    }
}
