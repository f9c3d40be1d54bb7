/*
 * Each run syncs StorePosBiz data through SyncFactory, using the factory's companyId and
 * authToken. SyncThread waits SyncConfigHelper.SyncTime_StorePos minutes between runs, multiplied
 * by 60 into seconds, so a setting of 10 gives 600 seconds.
 */
using Welrera.Retail.Services.Core.Interface;
using System;
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Utils;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncStorePos : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new StorePosBiz(fac.companyId, fac.authToken, null));
        }
    
        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_StorePos; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.StorePOS; }
        }
    }
}
