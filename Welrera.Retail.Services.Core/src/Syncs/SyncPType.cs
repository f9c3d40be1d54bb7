/*
 * Each run syncs PTypeBiz data through SyncFactory, using the factory's companyId and authToken.
 * SyncThread waits SyncConfigHelper.SyncTime_PType minutes between runs, multiplied by 60 into
 * seconds, so a setting of 3 gives 180 seconds.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncPType : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new PTypeBiz(fac.companyId, fac.authToken, null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }


        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_PType; }
        }


        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.Ptype; }
        }
    }
}
