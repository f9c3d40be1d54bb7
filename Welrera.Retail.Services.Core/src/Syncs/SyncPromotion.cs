/*
 * Each run syncs ErpPromotionBiz data through SyncFactory, passing the factory's companyId and
 * authToken and the string "0". Its interval reads the SyncTime_PTypeCombo setting, so changing
 * that setting also changes how often SyncPTypeCombo runs.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncPromotion : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new ErpPromotionBiz(fac.companyId, fac.authToken, "0"));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_PTypeCombo; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.Promotion; }
        }
    }
}
