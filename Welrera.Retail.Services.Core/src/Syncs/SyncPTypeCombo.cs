/*
 * Each run syncs PTypeComboBiz data through SyncFactory, using the factory's companyId and
 * authToken. The interval is SyncConfigHelper.SyncTime_PTypeCombo minutes multiplied by 60.
 * SyncPromotion reads the same setting for its own interval.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncPTypeCombo : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new PTypeComboBiz(fac.companyId, fac.authToken, null));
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
            get { return SyncType.PTypeCombos; }
        }
    }
}
