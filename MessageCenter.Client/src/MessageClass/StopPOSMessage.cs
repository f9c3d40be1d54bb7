/*
 * Handles StopPosSync pushes. It refreshes store and POS data, then reads the local POS rows for
 * this store. If this POS is now stopped or deleted, it asks the host to close the window through
 * the plugin message bus.
 */
using Welrera.Retail.Common;
using Welrera.Retail.Common.Message;
using Welrera.Retail.Services.Core.Biz;
using MessageCenter.Client.DB;
using System;
using System.Collections.Generic;

namespace MessageCenter.Client.MessageClass
{
    /// <summary>
    /// 停用POS
    /// </summary>
    public class StopPOSMessage:BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            StorePosBiz storePos = new StorePosBiz(base.CompanyId, base.Token, null);
            // The local query below runs only after this sync, so it reads whatever the sync has
            // written.
            fac.SyncData(storePos, true);


            List<Welrera.Retail.Entity.POSEntity> poss = MessageCenterDB.GetPOSEntities(storeId, CompanyId);
            if (poss != null)
            {
                foreach (var p in poss)
                {
                    // Only the row for this terminal's posId counts, and the loop returns after
                    // sending the first close request.
                    if (p.ID == posId && (p.IsStop || p.IsDeleted))
                    {
                        var message = new PluginMessage()
                        {
                            Message = "stopPos",
                            UniqueMark = "UserExitPlugin"
                        };
                        MessagerManager.SendMessage(new MainMessage()
                        {
                            Sender = message,
                            Type = MessageType.PluginCloseWindow
                        });
                        return;
                    }
                }
            }
        }
    }
}
