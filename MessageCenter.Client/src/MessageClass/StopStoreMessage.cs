/*
 * Handles StopStoreSync pushes. After refreshing store and POS data, it reads this store's local
 * row and posts a close-window plugin message when the store is marked stopped.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Biz;
using MessageCenter.Client.DB;
using System;

namespace MessageCenter.Client.MessageClass
{
    /// <summary>
    /// 停用门店
    /// </summary>
    public class StopStoreMessage :BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            StorePosBiz storePos = new StorePosBiz(base.CompanyId, base.Token, null);
            fac.SyncData(storePos, true);

            var store = MessageCenterDB.GetStoreInfo(this.storeId, this.CompanyId);
            // A missing store row is treated like an active store, so no close request is sent;
            // only IsStop is checked here, not a deleted flag.
            if (store != null && store.IsStop)
            {
                var message = new PluginMessage()
                {
                    Message = "stopStore",
                    UniqueMark = "UserExitPlugin"
                };
                MessagerManager.SendMessage(new MainMessage()
                {
                    Sender = message,
                    Type = MessageType.PluginCloseWindow
                });
            }
        }
    }
}
