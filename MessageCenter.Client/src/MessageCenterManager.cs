/*
 * Maps each message-center MessageType to the BaseMessage subclass that handles it. The table is
 * filled once in the static constructor and only read after that, so the concurrent handler tasks
 * all look up a fixed set.
 */
using MessageCenter.Client.MessageClass;
using MessageCenter.Entity.Enum;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace MessageCenter.Client
{
    class MessageCenterManager
    {
        private static readonly ConcurrentDictionary<MessageType, Type> MsgLst;
        static MessageCenterManager()
        {
            MsgLst = new ConcurrentDictionary<MessageType, Type>();
            RegisterMessage();
        }

        /// <summary>
        /// 注册所有需要处理的消息
        /// </summary>
        private static void RegisterMessage()
        {
            // TryAdd ignores a duplicate key, so a second entry for the same type would keep the
            // first mapping. A type missing from this list makes GetMessageClassType throw.
            MsgLst.TryAdd(MessageType.StopPosSync, typeof(StopPOSMessage));
            MsgLst.TryAdd(MessageType.StopStoreSync, typeof(StopStoreMessage));
            MsgLst.TryAdd(MessageType.PTypeSync, typeof(PTypeMessage));
            MsgLst.TryAdd(MessageType.EmployeeSync, typeof(EmployeeMessage));
            MsgLst.TryAdd(MessageType.F2FPaySync, typeof(PaymentMessage));
            MsgLst.TryAdd(MessageType.PromotionSync, typeof(PromotionMessage));
            MsgLst.TryAdd(MessageType.StoreSync, typeof(StoreMessage));
            MsgLst.TryAdd(MessageType.SystemConfigSync, typeof(SystemConfigMessage));
            MsgLst.TryAdd(MessageType.VipSync, typeof(VipMessage));
            MsgLst.TryAdd(MessageType.PowerForbidSync, typeof(PowerForbidMessage));
            MsgLst.TryAdd(MessageType.EShopNewOrder, typeof(EShopOrderMessage));
        }

        /// <summary>
        /// 获取消息中心内容
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetMessageClassType(MessageType type)
        {
            // Throws instead of returning null, so Activator.CreateInstance never receives a null
            // type; the exception message names the unmapped enum value.
            if (!MsgLst.Keys.Contains(type))
            {
                throw new Exception(string.Format("未找到\"{0}\"类型！",type.ToString()));
            }

            return MsgLst[type];
        }
    }
}
