using GalaSoft.MvvmLight.Messaging;

namespace Welrera.Retail.Common.Message
{
    /// <summary>
    /// 向主界面发送消息，主界面通过 Messenger.Default.Register&lt;MainMessage&gt; 接收
    /// </summary>
    public static class MessagerManager
    {
        public static void SendMessage(MainMessage message)
        {
            Messenger.Default.Send(message);
        }
    }

    /// <summary>
    /// 发给主界面的消息
    /// </summary>
    public class MainMessage
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public MessageType Type { get; set; }
        /// <summary>
        /// 消息内容：PluginMessage、ChangeViewEntity、IPlugin 或 MainWindowMessage
        /// </summary>
        public object Sender { get; set; }
    }

    /// <summary>
    /// 发给插件的消息，按 UniqueMark 找到插件后调用其 ReceiveMessage(Message)
    /// </summary>
    public class PluginMessage
    {
        public string Message { get; set; }
        /// <summary>
        /// 插件唯一标识
        /// </summary>
        public string UniqueMark { get; set; }
    }

    /// <summary>
    /// 主界面显示的信息，例如 type 为 "etypeName" 时 Message 为营业员名称
    /// </summary>
    public class MainWindowMessage
    {
        public string type { get; set; }
        public string Message { get; set; }
    }
}
