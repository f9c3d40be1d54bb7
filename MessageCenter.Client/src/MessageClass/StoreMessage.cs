/*
 * Handles StoreSync pushes by syncing StorePosBiz through the shared factory; unlike the stop
 * handlers, it sends no close request.
 */
using Welrera.Retail.Services.Core.Biz;

namespace MessageCenter.Client.MessageClass
{
    /// <summary>
    /// 门店修改
    /// </summary>
    public class StoreMessage : BaseMessage
    {
        public override void StartSync()
        {
            //初始化
            base.StartSync();
            StorePosBiz storePos = new StorePosBiz(base.CompanyId, base.Token, null);
            fac.SyncData(storePos, true);

        }
    }
}
