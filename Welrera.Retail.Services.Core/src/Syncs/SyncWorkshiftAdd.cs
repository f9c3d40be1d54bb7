/*
 * Each run syncs WorkShiftAddBiz data through SyncFactory, passing only the factory's companyId
 * and no auth token. SyncThread waits SyncConfigHelper.SyncTime_WorkShift minutes between runs,
 * multiplied by 60 into seconds, so a setting of 5 gives 300 seconds.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncWorkShiftAdd : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new WorkShiftAddBiz(fac.companyId));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_WorkShift; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.WorkShiftAdd; }
        }
    }
}
