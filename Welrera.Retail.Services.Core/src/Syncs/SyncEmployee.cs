/*
 * Each run syncs EmployeeBiz data through SyncFactory, using the factory's companyId and
 * authToken. SyncThread waits SyncConfigHelper.SyncTime_Employee minutes between runs, multiplied
 * by 60 into seconds, so a setting of 10 gives 600 seconds.
 */
using System;
using Welrera.Retail.Services.Core.Interface;
using Welrera.Retail.Services.Core.Biz;

namespace Welrera.Retail.Services.Core.Syncs
{
    public class SyncEmployee : ISync
    {
        public void IncrementSync()
        {
            SyncFactory fac = new SyncFactory();
            fac.SyncData(new EmployeeBiz(fac.companyId, fac.authToken, null));
        }

        public void Sync()
        {
            throw new NotImplementedException();
        }

        public int TimeSencond
        {
            get { return 60 * Impl.Syncs.SyncConfigHelper.SyncTime_Employee; }
        }

        public int TimeOut
        {
            get { return 1000; }
        }

        public SyncType Type
        {
            get { return SyncType.Employee; }
        }
    }
}
