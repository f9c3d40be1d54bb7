using System;
using MessageCenter.Entity.Enum;

namespace MessageCenter.Entity
{
    /// <summary>
    /// 通知实体 备注：时间其余字符串长度最好控制在合理 的接受内容范围内
    /// </summary>
    public class MessageCenterEntity
    {
        /// <summary>
        /// 消息类型 请参考实体中通知枚举
        /// </summary>
        public MessageType Type { get; set; }
        /// <summary>
        /// ShopAppid_用户ID_通知时间戳+8位随机数 每个通知都有唯一id 方便调试查询
        /// </summary>
        public string UniqueId { get; set; }
        /// <summary>
        /// 同步数据
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 商家身份ID
        /// </summary>
        public string ProfileId { get; set; }
        /// <summary>
        /// 商家ShopId
        /// </summary>
        public string AppKey { get; set; }
        /// <summary>
        /// 与Key有关的验证签名
        /// </summary>
        public string Sign { get; set; }
    }
}
