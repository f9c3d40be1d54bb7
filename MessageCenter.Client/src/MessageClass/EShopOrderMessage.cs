/*
 * Handles EShopNewOrder pushes by running SyncOrderCont's incremental sync after base setup,
 * without using the shared factory.
 */
using Welrera.Retail.Services.Core.Syncs;

namespace MessageCenter.Client.MessageClass
{
  public class EShopOrderMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            SyncOrderCont sync = new SyncOrderCont();
            sync.IncrementSync();
            
        }
    }
}
