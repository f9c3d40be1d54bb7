/*
 * Each run syncs PTypePropValueBiz data through SyncFactory, using the factory's companyId and
 * authToken. SyncThread waits SyncConfigHelper.SyncTime_PTypePropValue minutes between runs,
 * multiplied by 60 into seconds, so a setting of 4 gives 240 seconds.
 */
using Welrera.Retail.Services.Core.Biz;
using Welrera.Retail.Services.Core.Interface;
using System;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncPTypePropValue : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new PTypePropValueBiz(fac.companyId, fac.authToken, null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_PTypePropValue; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.PTypePropValue; }
        }
    }
}
