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
            orderOnOffline.OnlineSave(entity);
            //在线保存后，强制设为同步
            entity.Sync = true;
            // The offline copy is written with Sync already true, so it is taken as uploaded.
            orderOnOffline.OfflineSave(entity);
            // Always returns false, whatever either save gave back.
            return false;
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
