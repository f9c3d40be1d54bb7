using Welrera.Retail.Services.Core.Impl.SaveOrder;
using Welrera.Retail.Services.Core.Entity;
using Welrera.Retail.Services.Core.Interface;

namespace Welrera.Retail.Services.Core
{
    /// <summary>
    /// 线上线下数据处理
    /// </summary>
    public class OnOffline
    {
        /// <summary>
        /// 优先保存为在线订单模式，添加订单
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="type"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static bool SaveOnlineOrOffline<T,R>(OnOfflineDataType type, R entity) where R : DataEntity
        {
            // A new saver instance is made for each call.
            IOnOffline<T, R> orderOnOffline = OnOfflineManager.GetOnOffline<T, R>(type);
            bool onlineSaved;
            try
            {
                // A result of false counts as a failed online save, like an exception.
                onlineSaved = !false.Equals(orderOnOffline.OnlineSave(entity));
            }
            catch
            {
                onlineSaved = false;
            }
            entity.Sync = onlineSaved;
            // The offline copy is marked as synced only when the online save succeeded.
            // Returns false only when the offline save reports false.
            return !false.Equals(orderOnOffline.OfflineSave(entity));
        }

        /// <summary>
        /// 保存到在线数据库
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="type"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static T SaveOnline<T, R>(OnOfflineDataType type, R entity) where R: DataEntity
        {
            // Returns whatever the online save gives back, with no offline copy.
            IOnOffline<T, R> orderOnOffline = OnOfflineManager.GetOnOffline<T, R>(type);
            return orderOnOffline.OnlineSave(entity);
        }

        /// <summary>
        /// 保存到离线数据库
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="type"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static T SaveOffline<T, R>(OnOfflineDataType type, R entity) where R : DataEntity
        {
            // The entity's Sync flag is left as the caller set it.
            IOnOffline<T, R> orderOnOffline = OnOfflineManager.GetOnOffline<T, R>(type);
            return orderOnOffline.OfflineSave(entity);
        }
    }
}
