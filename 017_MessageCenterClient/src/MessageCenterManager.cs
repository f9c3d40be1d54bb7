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
            MsgLst.TryAdd(MessageType.StopPOS, typeof(StopPOSMessage));
            MsgLst.TryAdd(MessageType.StopStore, typeof(StopStoreMessage));
            MsgLst.TryAdd(MessageType.PTypeInsert, typeof(PTypeMessage));
            MsgLst.TryAdd(MessageType.EmployeeChange, typeof(EmployeeMessage));
            MsgLst.TryAdd(MessageType.PaymentChange, typeof(PaymentMessage));
            MsgLst.TryAdd(MessageType.PromotionChange, typeof(PromotionMessage));
            MsgLst.TryAdd(MessageType.StoreChange, typeof(StoreMessage));
            MsgLst.TryAdd(MessageType.SysConfigChange, typeof(SystemConfigMessage));
            MsgLst.TryAdd(MessageType.VipChange, typeof(VipMessage));
            MsgLst.TryAdd(MessageType.ForbidChange, typeof(PowerForbidMessage));
        }

        /// <summary>
        /// 获取消息中心内容
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static Type GetMessageClassType(MessageType type)
        {
            if (!MsgLst.Keys.Contains(type))
            {
                throw new Exception(string.Format("未找到\"{0}\"类型！",type.ToString()));
            }

            return MsgLst[type];
        }
    }
}
