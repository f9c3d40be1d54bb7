/*
 * Each run syncs PointRuleBiz data through SyncFactory, using the factory's companyId and
 * authToken. SyncThread waits SyncConfigHelper.SyncTime_PointRule minutes between runs, multiplied
 * by 60 into seconds, so a setting of 5 gives 300 seconds.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncPointRule : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new PointRuleBiz(fac.companyId, fac.authToken));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_PointRule; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.PointsRule; }
        }
    }
}
